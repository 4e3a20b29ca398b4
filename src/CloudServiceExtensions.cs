using UnityEngine;
using VoxelBusters.NativePlugins;

/// <summary>
/// Extension methods to hide the logic of dealing with cloud services, game services and online sync.
/// Syranor's server is handling online sync and will to re-transfer the data to the native counterparts. 
/// One reason for this workaround is that the native services cant be accessed in Editors, another one is higher data security.
/// </summary>
public static class CloudServiceExtensions
{
    /// <summary>
    /// Some wrappers require you to be logged in to be able to request/sync cloud data. 
    /// For both game services (Game Center, gPlay) and BackendCloudServices (upload/ download from/ to our server), we might have to sign in first. 
    /// We can check if we're already logged in by using the PlayerManager. 
    /// </summary>
    public static bool RequiresExternalLogin(this CloudServices service)
    {
        // Every method here dispatches on the runtime type: a BackendCloudService routes to the
        // backend's own state and events, and any other CloudServices instance falls back to the
        // platform's static events.
        if (service is BackendCloudService)
        {
            return !GameController.playerManager.syranor.isLoggedIn;
        }
        else
        {
            return !GameController.playerManager.IsLoggedToGamingPlatform();
        }
    }

    /// <summary>
    /// Intended as a UX inforvement, some processes related to online data require you to be logged in on the external cloud service. 
    /// The register and unregister functions allow flexible management of callbacks that will be invoked when the user did sign in/ finished the login process. 
    /// Use it to auto-re-trigger processes after login.
    /// </summary>
    public static void RegisterLoginCallback(this CloudServices service, System.Action<bool> callback)
    {
        if (service is BackendCloudService)
        {
            // These are static events, so a callback stays subscribed for the app's lifetime until
            // UnregisterLoginCallback is called with the same delegate instance; a new lambda will
            // not match and will not be removed.
            PlayerManager.onSyranorLogin += callback;
        }
        else
        {
            PlayerManager.onGamingPlatformLogin += callback;
        }
    }
    public static void UnregisterLoginCallback(this CloudServices service, System.Action<bool> callback)
    {
        if (service is BackendCloudService)
        {
            PlayerManager.onSyranorLogin -= callback;
        }
        else
        {
            PlayerManager.onGamingPlatformLogin -= callback;
        }
    }

    /// <summary>
    /// The cloud service's lifecycle defines a phase/ state of being initialised. 
    /// Add callbacks here to run functionality when the service finished initialising. Not that this isn't neccessarily successful.
    /// </summary>
    public static void RegisterInitCallback(this CloudServices service, CloudServices.InitialiseCompletion callback)
    {
        // Backend events live on the instance, so unregistering must use the same
        // BackendCloudService object that was registered, or the callback remains attached.
        if (service is BackendCloudService)
        {
            ((BackendCloudService)service).BackendCloudServiceInitialiseEvent += callback;
        }
        else
        {
            // The platform events are static and shared by every non-backend instance, so
            // registering once through any of them is enough and registering twice runs the
            // callback twice.
            CloudServices.KeyValueStoreDidInitialiseEvent += callback;
        }
    }
    public static void UnregisterInitCallback(this CloudServices service, CloudServices.InitialiseCompletion callback)
    {
        if (service is BackendCloudService)
        {
            ((BackendCloudService)service).BackendCloudServiceInitialiseEvent -= callback;
        }
        else
        {
            CloudServices.KeyValueStoreDidInitialiseEvent -= callback;
        }
    }

    /// <summary>
    /// This function allows you to register a callback that is invoked when remote synchronisation finished, regardless as to whether it succeeded or not.
    /// </summary>
    public static void RegisterSynchronizeCallback(this CloudServices service, CloudServices.SynchroniseCompletion callback)
    {
        // A sync callback can fire on failure as well as success, so handlers should check the
        // completion arguments rather than assume fresh data.
        if (service is BackendCloudService)
        {
            ((BackendCloudService)service).BackendCloudServiceSynchroniseEvent += callback;
        }
        else
        {
            CloudServices.KeyValueStoreDidSynchroniseEvent += callback;
        }
    }
    public static void UnregisterSynchronizeCallback(this CloudServices service, CloudServices.SynchroniseCompletion callback)
    {
        if (service is BackendCloudService)
        {
            ((BackendCloudService)service).BackendCloudServiceSynchroniseEvent -= callback;
        }
        else
        {
            CloudServices.KeyValueStoreDidSynchroniseEvent -= callback;
        }
    }

    /// <summary>
    /// This function allows you to register a callback that is invoked when remote data changed. 
    /// This helps you to adapt your client as to open new or hide expired game objects. No removal of local data required.
    /// </summary>
    public static void RegisterExternalChangeCallback(this CloudServices service, CloudServices.KeyValueStoreChangedExternallyResponse callback)
    {
        // Remote-change callbacks should adjust what the client shows; local data does not need
        // removing here.
        if (service is BackendCloudService)
        {
            ((BackendCloudService)service).BackendCloudServiceChangeExternallyEvent += callback;
        }
        else
        {
            CloudServices.KeyValueStoreDidChangeExternallyEvent += callback;
        }
    }

    public static void UnregisterExternalChangeCallback(this CloudServices service, CloudServices.KeyValueStoreChangedExternallyResponse callback)
    {
        if (service is BackendCloudService)
        {
            ((BackendCloudService)service).BackendCloudServiceChangeExternallyEvent -= callback;
        }
        else
        {
            CloudServices.KeyValueStoreDidChangeExternallyEvent -= callback;
        }
    }


}
/// <summary>
/// Killing warnings in the editor only. We use SetLongSafe and GetLongSafe thorughout the codebase but the function never gets called in the editor, so we need methods with the same name to evade compiler warnings. 
/// No risk of breaking anything: This is not be able to override the official implementation in builds.
/// </summary>
public static class CloudServicesEditorFix
{
    /// <summary>
    /// In builds these extensions must not clash with the plugin's own SetLongSafe and GetLongSafe,
    /// so the names and signatures must stay identical for call sites to compile in both.
    /// </summary>
    public static void SetLongSafe(this CloudServices storage, string key, long value)
    {
        storage.SetLong(key,value);
    }
    /// <summary>
    /// This forwards straight to GetLong, so a missing key gives whatever GetLong returns for it.
    /// </summary>
    public static long GetLongSafe(this CloudServices storage, string key)
    {
        return storage.GetLong(key);
    }
}
