/*
 * Serializable data shape for a batch of received messages, each pairing an ack id with message
 * data, id and publish time.
 */
using System;

[Serializable]
public struct MessageList
{

    [Serializable]
    public struct ReceivedMessage
    {
        public string ackId;
        public Message message;
    }

    [Serializable]
    public struct Message
    {
        public string data;
        public string messageId;
        public string publishTime;
    }

    public ReceivedMessage[] receivedMessages;
}
