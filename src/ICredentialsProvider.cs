/// <summary>
/// Represents an object which can supply access credentials to a RestClient.
/// </summary>
public interface ICredentialsProvider
{

    /// <summary>
    /// Returns the pending request so callers can wait for the new token.
    /// </summary>
    PendingRestRequest RefreshAccessToken (RestClient client);

    void Authorize (RestClient.RestRequest request);

    bool IsValid ();

    /// <summary>
    /// When called by a client, this provider should no longer consider itself to be authorized.
    /// </summary>
    void InvalidateCredentials ();

}
