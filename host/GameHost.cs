// The start: sets the engine stand-in's settings, starts the server stand-in, registers the game's scenes and drives the frame loop.
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using Server;
using UnityEngine;
using UnityEngine.SceneManagement;

public sealed class GameHost : IDisposable
{
    public readonly string dataPath;
    public readonly GameServer server;

    /// <summary>
    /// A player on the data folder. The server stand-in keeps what it is told in serverPath (default:
    /// DATA-server, beside the data folder); the device cloud keeps its key-values in cloudPath
    /// (default: the device has no cloud). Two data folders naming the same folders meet there.
    /// </summary>
    public GameHost(string dataPath, string serverPath = null, string cloudPath = null)
    {
        Headless.Reset();
        // As the game does before it reloads: no handler of an earlier game's objects stays registered.
        Events.Reset();
        this.dataPath = Path.GetFullPath(dataPath);
        Directory.CreateDirectory(this.dataPath);
        Headless.DataPath = this.dataPath;
        Headless.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        VoxelBusters.NativePlugins.CloudServices.StorageFolder = cloudPath == null ? null : Path.GetFullPath(cloudPath);
        // A new player process: no cloud provider of an earlier game (the game keeps them for the process) is left.
        ResetCloudProviders();
        server = GameServer.Start(Path.GetFullPath(serverPath ?? this.dataPath + "-server"));
        foreach (string host in GameServer.Hosts)
        {
            Headless.HostMap[host] = "127.0.0.1:" + server.Port;
        }
        Scenes.Register();
        PrefabStandIns.Register();
    }

    private static void ResetCloudProviders()
    {
        const BindingFlags STATIC = BindingFlags.NonPublic | BindingFlags.Static;
        ((System.Collections.IList)typeof(CloudSerializationProvider).GetField("_instances", STATIC).GetValue(null)).Clear();
        typeof(PlayerManager).GetField("onGamingPlatformLogin", STATIC).SetValue(null, (Action<bool>)delegate { });
    }

    /// <summary>Loads the first scene, as the player does at launch.</summary>
    public void Start()
    {
        SceneManager.LoadScene(Scenes.LOAD_SCENE);
    }

    /// <summary>The farm is loaded and the backend manager has initialized (post-load).</summary>
    public static bool isLoaded
    {
        get { return LazyMonoBehaviour.isGameLoaded && BackendManager.instance != null && BackendManager.instance.IsInitialized(); }
    }

    public bool RunUntilLoaded(int maxFrames)
    {
        return RunUntil(() => isLoaded, maxFrames);
    }

    /// <summary>Runs frames until done holds; each frame leaves a moment of real time to the network threads.</summary>
    public bool RunUntil(Func<bool> done, int maxFrames)
    {
        for (int i = 0; i < maxFrames; i++)
        {
            if (done())
            {
                return true;
            }
            Headless.RunFrame();
            Thread.Sleep(1);
        }
        return done();
    }

    public void RunFrames(int n)
    {
        RunUntil(() => false, n);
    }

    /// <summary>The player quits: OnApplicationQuit, which saves the farm.</summary>
    public void Quit()
    {
        Headless.Quit();
    }

    public void Dispose()
    {
        Headless.Reset();
        server.Dispose();
    }
}
