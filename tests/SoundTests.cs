/*
 * Checks that a freshly reset headless player's audio library reads the sound table and exposes
 * the click entry's path and volume.
 */
using UnityEngine;
using Xunit;

/// <summary>The sound table is read from Resources into the library.</summary>
public class SoundTests
{
    [Fact]
    public void LibraryReadsTheSoundTable()
    {
        // Reset points Resources at the test output folder, which the library reads from.
        Engine.Reset();
        AudioLibrary library = new GameObject("Sounds").AddComponent<AudioLibrary>();
        Headless.RunFrames(3);

        SoundData click = library.GetSoundData("click");
        Assert.Equal("Audio/UI/click.wav", click.filePath);
        Assert.Equal(0.8f, click.volumeMax);
        Assert.False(library.ContainsKey("id"));
    }
}
