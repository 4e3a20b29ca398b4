// Google Pub/Sub push API
// https://cloud.google.com/pubsub/reference/rest/v1/projects.subscriptions/pull

public class PullRequest
{
    public bool returnImmediately;
    /// <summary>
    /// This default of 1 is overridden by PubSubClient, which requests 10.
    /// </summary>
    public int maxMessages = 1;
};
