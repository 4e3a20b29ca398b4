using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The demo farm; reloading the state and recovering the farm from the backend; settings; game statistics.</summary>
public class ModesTests
{
    [Fact]
    public void DemoFarmStartsStocked()
    {
        Loader.demoMode = true;
        try {
            using (var game = new GameHost(Engine.NewDataPath()))
            {
                game.Start();
                Assert.True(game.RunUntilLoaded(3000));
                game.RunFrames(30);
                Assert.NotNull(GameController.demoMode);
                Assert.Equal(45, GameController.farmLevel);
                Assert.Equal(124700, GameController.store.coins);
                Assert.Equal(3, GameController.siloBuilding.currentLevel);
            }
        } finally {
            Loader.demoMode = false;
        }
    }

    /// <summary>The state reloads; with the player's id in the map garbled the farm can't load: one panel offers recovery, a wrong code leaves the code's dialog up, the player's code brings the farm back from the backend.</summary>
    [Fact]
    public void StateReloadsAndFarmIsRecoveredFromBackend()
    {
        string data, id;
        int coins;
        using (var game = LoadedGame.Start())
        {
            data = game.dataPath;
            coins = GameController.store.coins;
            GameController.store.coins += 1000;
            GameController.instance.ReloadState();
            game.RunFrames(3);
            Assert.True(game.RunUntilLoaded(3000));
            Assert.Equal(coins, GameController.store.coins);

            // A map change saves the map to the backend too.
            Events.Trigger(GameEvent.Type.FARM_RENAMED);
            Assert.True(game.RunUntil(() => game.server.Store.GetBlob(GameController.playerManager.player.id) != null, 600));
            game.QuitSaved();
        }
        // The map garbled: a character of the player's id (after the file's mark, the two versions,
        // the string's flag and length) and the second half, the farm's objects.
        string map = Path.Combine(data, GameSerializer.SAVED_GAME_DATA);
        byte[] bytes = File.ReadAllBytes(map);
        bytes[14] ^= 1;
        for (int i = bytes.Length / 2; i < bytes.Length; i++)
            bytes[i] ^= 0x5A;
        File.WriteAllBytes(map, bytes);
        using (var game = new GameHost(data))
        {
            game.Start();
            Assert.True(game.RunUntil(() => Panel.current is FarmStateErrorPanel, 3000));
            Press(game, Panel.current.transform, "RecoverButton");
            var dialog = Assert.IsType<AlertDialog>(Panel.current);
            var view = dialog.GetComponentInChildren<RecoveryCodeView>();
            foreach (string code in new[] { "wrong", GameController.playerManager.player.id })
            {
                Assert.Same(dialog, Panel.current);
                Assert.True(view.gameObject.activeInHierarchy);
                view.transform.Find("Input").GetComponent<InputField>().text = code;
                Press(game, view.transform, "RecoverButton");
            }
            Assert.True(game.RunUntilLoaded(3000));
            Assert.Equal(coins, GameController.store.coins);
            id = GameController.playerManager.player.id;
        }
        // Another device's new farm takes the player's code: its farm is built for the player's level, saved and loaded.
        using (var game = new GameHost(Engine.NewDataPath(), data + "-server"))
        {
            game.Start();
            Assert.True(game.RunUntilLoaded(3000));
            Assert.NotEqual(id, GameController.playerManager.player.id);
            game.server.Store.UpdatePlayer(new System.Text.Json.Nodes.JsonObject { ["id"] = id, ["level"] = 4 }, null);
            GameController.instance.RecoverPlayer(id, r => false);
            Assert.True(game.RunUntil(() => GameHost.isLoaded && GameController.playerManager.player.id == id, 3000));
            Assert.Equal(4, GameController.farmLevel);
            Assert.Equal(8000, GameController.store.coins);
        }
    }

    static void Press(GameHost game, Transform panel, string button)
    {
        panel.Find(button).GetComponent<Button>().onClick.Invoke();
        game.RunFrames(30);
    }

    [Fact]
    public void SettingsAndStatsAreSavedAndLoaded()
    {
        string data;
        long coins;
        using (var game = LoadedGame.Start())
        {
            data = game.dataPath;
            UIController.instance.ShowSettingsPanel();
            game.RunFrames(5);
            Transform settings = Object.FindObjectOfType<SettingsView>().transform.Find("Content/GeneralSettingsPanel/ListView/Viewport/Content/Settings");
            settings.Find("MusicButton").GetComponent<Button>().onClick.Invoke();
            settings.Find("EcoToggle").GetComponent<Toggle>().isOn = true;
            Assert.False(GameController.settings.musicEnabled);
            Assert.Equal(2, PlayerPrefs.GetInt("music"));

            new ProductCount(typeof(Coins), 100).Collect();
            coins = GameController.stats.playerStats.totalCoins;
            Assert.True(coins >= 100);
            UIController.hud.farmInfoButton.onClick.Invoke();
            game.RunFrames(5);
            Assert.Contains("Coins collected: " + coins, Object.FindObjectOfType<GameStatsView>().transform.Find("Text").GetComponent<Text>().text);
            game.QuitSaved();
        }
        using (var game = new GameHost(data))
        {
            game.Start();
            Assert.True(game.RunUntilLoaded(3000));
            Assert.False(GameController.settings.musicEnabled);
            Assert.True(GameController.settings.ecoModeEnabled);
            Assert.Equal(coins, GameController.stats.playerStats.totalCoins);
        }
    }
}
