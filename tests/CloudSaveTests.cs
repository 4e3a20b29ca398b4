using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The backend's cloud store (the store behind a Syranor login) carries saved values to another device.</summary>
public class CloudSaveTests
{
    [Fact]
    public void BackendCloudStoreCarriesValuesToAnotherDevice()
    {
        using var game = LoadedGame.Start();
        var me = GameController.playerManager;
        bool registered = false;
        me.syranor.Register("cloud", "cloud@example.org", "pw", r => registered = true);
        Assert.True(game.RunUntil(() => registered, 300));
        var device = new GameObject("ThisDevice").AddComponent<BackendCloudService>();
        device.SetString("farmName", "Cloud Farm");
        device.SetLong("level", 7);
        device.Initialise();
        Assert.True(game.RunUntil(() => game.server.Store.GetCloudChecksum(me.webPlayId) != 0, 300));
        var other = new GameObject("OtherDevice").AddComponent<BackendCloudService>();
        other.Initialise();
        Assert.True(game.RunUntil(() => other.GetString("farmName") == "Cloud Farm", 300));
        Assert.Equal(7, other.GetLong("level"));
    }

    /// <summary>The conflict panel is shown; the player taps one save, then Confirm.</summary>
    static void Choose(GameHost game, string save)
    {
        Assert.True(game.RunUntil(() => Panel.current is CloudSaveConflictPanel, 60));
        Panel.current.transform.Find("Wrapper/Content/" + save).GetComponent<Button>().onClick.Invoke();
        Panel.current.transform.Find("Wrapper/ConfirmButton").GetComponent<Button>().onClick.Invoke();
    }

    [Fact]
    public void ConflictChoiceKeepsLocalOrTakesTheCloudCopy()
    {
        using var game = LoadedGame.Start(Engine.NewDataPath());
        var provider = CloudSerializationProvider.instances[0];
        int coins = GameController.store.coins += 7;
        // The intro's farm (level 0) is in the device's cloud too, so the game asks which to keep.
        // Keeping the local save puts the provider in sync: the next save is the cloud copy.
        Choose(game, "LocalStateButton");
        Assert.True(provider.isSynced);
        GameController.serializer.SaveStateSync();
        Assert.Equal(GameController.farmName, provider.cloudStateMetadata.farmName);
        // The local save is lost and the farm changed since: the cloud copy brings the saved farm back.
        GameController.store.coins += 50;
        System.IO.File.Delete(GameSerializer.DefaultSaveData().controllersDataPath);
        UIController.instance.ShowCloudStateConflictPanel(provider);
        Choose(game, "CloudStateButton");
        Assert.True(game.RunUntil(() => GameHost.isLoaded && GameController.store.coins == coins, 600));
        Assert.True(System.IO.File.Exists(GameSerializer.DefaultSaveData().controllersDataPath));
    }
}
