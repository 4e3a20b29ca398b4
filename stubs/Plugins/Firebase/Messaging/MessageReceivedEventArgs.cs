// Stand-in of the Firebase Cloud Messaging SDK: the message handed to MessageReceived handlers.
using System;

namespace Firebase.Messaging
{
	public sealed class MessageReceivedEventArgs : EventArgs
	{
		public MessageReceivedEventArgs(FirebaseMessage message)
		{
			Message = message;
		}

		public FirebaseMessage Message { get; private set; }
	}
}
