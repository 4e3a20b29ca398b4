/**
 * This interface definition should cover the most common needs any game would have for Marketing.
 */
public interface BackendObserver
{

    /// <summary>
    /// Called when the backend can be reached; the next method covers failure.
    /// </summary>
    void OnBackendAvailable();

    void OnBackendUnreachable();

}
