using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one process-wide player: tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh, empty player for tests that drive game objects without the whole game.</summary>
public static class Engine
{
    public static void Reset()
    {
        Headless.Reset();
        Headless.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        Headless.DataPath = NewDataPath();
    }

    public static string NewDataPath()
    {
        return Path.Combine(Path.GetTempPath(), "farm-" + Guid.NewGuid().ToString("N"));
    }
}

/// <summary>
/// The game started through the host on a saved farm: the intro is played once, saved, and the save
/// loaded; with a cloud folder, the device has that cloud.
/// </summary>
public static class LoadedGame
{
    public static GameHost Start(string cloud = null)
    {
        string data = Engine.NewDataPath();
        using (var intro = new GameHost(data, null, cloud))
        {
            intro.Start();
            Assert.True(intro.RunUntilLoaded(3000));
            intro.RunFrames(30);
            intro.QuitSaved();
        }
        var game = new GameHost(data, null, cloud);
        game.Start();
        Assert.True(game.RunUntilLoaded(3000));
        return game;
    }
}

public static class GameHostExtensions
{
    /// <summary>The player quits once the backend holds no unsaved write: the game saves nothing locally on quit while one is pending.</summary>
    public static void QuitSaved(this GameHost game)
    {
        Assert.True(game.RunUntil(() => !Backend.instance.HasUnsavedState(), 300));
        game.Quit();
    }
}
