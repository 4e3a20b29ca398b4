/*
 * Drives each plugin without the rest of the game. A writer's values are read back from memory and
 * from a file. The language manager stays on English when asked for an unknown language. The
 * console runs help and commands by name. A coroutine moves between a worker thread and the frame
 * loop. Most tests call Engine.Reset for a fresh player; the console test starts a loaded game and
 * clears the development-build flag in finally, so later tests see it off.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CielaSpike;
using SmartLocalization;
using UnityEngine;
using Wenzil.Console;
using Xunit;

/// <summary>The plugin replacements the jobs rest on: ES2, SmartLocalization, the Wenzil console, Thread Ninja.</summary>
public class PluginTests
{
    [Fact]
    public void Es2ReadsBackEveryKindTheSaveWritesFromMemoryAndFromAFile()
    {
        Engine.Reset();
        // A null name takes the memory path and a file name takes the file path; the reader below
        // is built the same way, from the captured bytes or from the file.
        foreach (string file in new[] { null, "roundtrip.es2" })
        {
            byte[] bytes;
            using (ES2Writer w = ES2Writer.Create(file == null ? new ES2Settings(ES2Settings.SaveLocation.Memory) : new ES2Settings(file)))
            {
                // The reader consumes values in exactly this order, so a value added here needs
                // its matching read at the same position.
                w.Write(7); w.Write(1L << 40); w.Write(true); w.Write("farm"); w.Write((string)null);
                w.Write(1.5f); w.Write(2.25); w.Write((short)-3); w.Write(new byte[] { 1, 255 });
                w.Write(new[] { 4, 5 }); w.Write(new List<string> { "a", "b" }); w.Write(new Dictionary<string, int> { { "k", 9 } });
                w.Write(new Vector3(1, 2, 3)); w.Write(new Reward(ProductCount.Coins(5), ProductCount.Exp(3)));
                w.Save(false);
                // The bytes are taken while the writer is still open; only the memory case uses
                // them, since the file case reopens the file.
                bytes = w.stream.ReadAllBytes();
            }
            using (ES2Reader r = file == null ? ES2Reader.Create(bytes, new ES2Settings(ES2Settings.SaveLocation.Memory)) : ES2Reader.Create(file, new ES2Settings(file)))
            {
                Assert.Equal(7, r.Read<int>()); Assert.Equal(1L << 40, r.Read<long>()); Assert.True(r.Read<bool>());
                Assert.Equal("farm", r.Read<string>()); Assert.Null(r.Read<string>());
                Assert.Equal(1.5f, r.Read<float>()); Assert.Equal(2.25, r.Read<double>()); Assert.Equal(-3, r.Read<short>());
                Assert.Equal(new byte[] { 1, 255 }, r.ReadArray<byte>()); Assert.Equal(new[] { 4, 5 }, r.ReadArray<int>());
                Assert.Equal(new[] { "a", "b" }, r.ReadList<string>()); Assert.Equal(9, r.ReadDictionary<string, int>()["k"]);
                Assert.Equal(new Vector3(1, 2, 3), r.Read<Vector3>());
                // Each reward item comes back with its type and count: 5 coins, then 3 experience.
                Assert.Equal(new[] { "Coins 5", "Experience 3" }, r.Read<Reward>().items.Select(pc => pc.type.Name + " " + pc.count));
            }
        }
    }

    [Fact]
    public void LanguageFileIsReadAndALanguageItLacksLeavesEnglish()
    {
        Engine.Reset();
        LanguageManager language = LanguageManager.Instance;
        language.ChangeLanguage("en");
        Assert.Equal("Crops", language.GetTextValue("Notifications.CROPS.name"));
        // The code "xx" is not loaded, so the culture stays "en" and keys still give English text.
        language.ChangeLanguage("xx");
        Assert.Equal("en", language.CurrentlyLoadedCulture.languageCode);
        Assert.Equal("Crops", language.GetTextValue("Notifications.CROPS.name"));
    }

    [Fact]
    public void ConsoleRunsTheGamesAndTheDefaultCommandsByName()
    {
        Headless.DevelopmentBuild = true;
        try
        {
            using (GameHost game = LoadedGame.Start())
            {
                ConsoleUI console = GameObject.Find("Canvas/Console").GetComponent<ConsoleUI>();
                console.inputField.text = "help netstat";
                // Deactivating the field submits its text, so the help answer becomes the
                // console's last line.
                console.inputField.DeactivateInputField();
                Assert.Equal("netstat: Shows the network and backend status.\nUsage: netstat", console.lines.Last());
                console.OnSubmit("netstat");
                Assert.Contains("Backend available: True", console.lines.Last());
                // Here quit only sets Headless.QuitRequested.
                console.OnSubmit("quit");
                Assert.True(Headless.QuitRequested);
            }
        }
        finally
        {
            Headless.DevelopmentBuild = false;
        }
    }

    /// <summary>
    /// An empty behaviour that only hosts the coroutine, because StartCoroutineAsync is called on a
    /// MonoBehaviour.
    /// </summary>
    private class Runner : MonoBehaviour { }

    [Fact]
    public void AsyncRoutineWorksOnAThreadAndResumesOnTheFrameLoop()
    {
        Engine.Reset();
        var threads = new List<int>();
        // Records the thread at each stage: worker first, main after JumpToUnity, worker after
        // JumpBack, then main again.
        IEnumerator Routine()
        {
            threads.Add(Environment.CurrentManagedThreadId);
            yield return Ninja.JumpToUnity;
            threads.Add(Environment.CurrentManagedThreadId);
            yield return null;
            yield return Ninja.JumpBack;
            threads.Add(Environment.CurrentManagedThreadId);
            yield return Ninja.JumpToUnity;
            threads.Add(Environment.CurrentManagedThreadId);
        }
        CielaSpike.Task task;
        new GameObject("Runner").AddComponent<Runner>().StartCoroutineAsync(Routine(), out task);
        // The frame loop runs on this test thread, so the main thread's id is read here after the
        // task finishes.
        Assert.True(Headless.RunUntil(() => task.State == TaskState.Done, 100000));
        int main = Environment.CurrentManagedThreadId;
        Assert.Equal(new[] { false, true, false, true }, threads.Select(t => t == main));
    }
}
