using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one process-wide player: tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh, empty player for tests that drive game objects without the whole game.</summary>
public static class Player
{
    public static void Reset()
    {
        Headless.Reset();
        Headless.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        Headless.DataPath = Path.Combine(Path.GetTempPath(), "farm-" + Guid.NewGuid().ToString("N"));
    }
}
