// Google Pub/Sub push API
// https://cloud.google.com/pubsub/reference/rest/v1/projects.subscriptions/create

public class SubscribeRequest
{
    public const string TOPIC_TEMPLATE = "projects/YOUR_PROJECT_ID/topics/bf-{0}";

    public string topic;

    public SubscribeRequest(string topicName)
    {
        // Puts the publisher id into the topic template: id u2 gives a topic path ending in
        // topics/bf-u2.
        topic = string.Format(TOPIC_TEMPLATE, topicName);
    }
}
