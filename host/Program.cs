// The start: does the Unity player's part for the game, headless (see README).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs the game headless from the command line: it snapshots the data folder, starts a GameHost on
/// it, steps frames until GameHost.isLoaded is set or the frame budget is spent, runs 60 more
/// frames, quits, then lists the files that are new or rewritten. The loader's progress text is
/// printed while it waits, and the exit code is 0 if the farm loaded and 1 if not.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string data = null, server = null, cloud = null;
        int frames = 3000;
        // An option that takes a value reads the next argument and skips past it; unknown
        // arguments are ignored.
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data") data = args[++i];
            else if (args[i] == "--frames") frames = int.Parse(args[++i]);
            else if (args[i] == "--demo") Loader.demoMode = true;
            else if (args[i] == "--server") server = args[++i];
            else if (args[i] == "--cloud") cloud = args[++i];
        }
        using (var game = new GameHost(data ?? System.IO.Path.Combine(Environment.CurrentDirectory, "data"), server, cloud))
        {
            // The snapshot is taken before Start, so anything the game writes from its first frame
            // on counts.
            var before = Files(game.dataPath);
            game.Start();
            bool loaded = game.RunUntil(() => { PrintLoaderProgress(); return GameHost.isLoaded; }, frames);
            Console.WriteLine(loaded ? "Host: the farm is loaded." : "Host: the farm did not load in " + frames + " frames (phase " + LazyMonoBehaviour.initPhase + ").");
            // The condition is always false, so this always runs all 60 frames, whether or not the
            // farm loaded.
            game.RunUntil(() => { PrintLoaderProgress(); return false; }, 60);
            game.Quit();
            // A pair missing from the snapshot is a new file or one with a new UTC write time;
            // only its path is printed.
            var written = Files(game.dataPath).Where(f => !before.Contains(f)).Select(f => f.Item1).ToArray();
            Console.WriteLine(written.Length == 0 ? "Host: nothing written in " + game.dataPath : "Host: wrote " + string.Join(", ", written) + " in " + game.dataPath);
            return loaded ? 0 : 1;
        }
    }

    /// <summary>The data folder's files (relative path, last write time).</summary>
    private static HashSet<Tuple<string, DateTime>> Files(string folder)
    {
        // A missing folder gives an empty set rather than an exception.
        var files = Directory.Exists(folder) ? Directory.GetFiles(folder, "*", SearchOption.AllDirectories) : new string[0];
        return new HashSet<Tuple<string, DateTime>>(files.Select(f => Tuple.Create(Path.GetRelativePath(folder, f), File.GetLastWriteTimeUtc(f))));
    }

    /// <summary>
    /// Starts null, so the first progress text found is printed.
    /// </summary>
    private static string _lastProgress;

    /// <summary>Prints the loader's progress bar text each time it changes.</summary>
    private static void PrintLoaderProgress()
    {
        GameObject loader = GameObject.Find("LoaderCanvas");
        // With no LoaderCanvas, ProgressBar or Text, text stays null and nothing is printed.
        Text text = loader == null ? null : loader.GetComponentInChildren<ProgressBar>()?.GetComponentInChildren<Text>();
        if (text != null && text.text != _lastProgress)
        {
            _lastProgress = text.text;
            Console.WriteLine("Loading: " + _lastProgress);
        }
    }
}
