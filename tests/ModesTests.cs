using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>J4: the demo farm; J5: reloading the state and recovering the farm from the backend; J35: settings; J41: game statistics.</summary>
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

    [Fact]
    public void StateReloadsAndFarmIsRecoveredFromBackend()
    {
        using (var game = LoadedGame.Start())
        {
            int coins = GameController.store.coins;
            GameController.store.coins += 1000;
            GameController.instance.ReloadState();
            game.RunFrames(3);
            Assert.True(game.RunUntilLoaded(3000));
            Assert.Equal(coins, GameController.store.coins);

            // A map change saves the map to the backend too; the lost local map comes back from there.
            Events.Trigger(GameEvent.Type.FARM_RENAMED);
            string map = GameSerializer.DefaultSaveData().mapDataPath;
            Assert.True(game.RunUntil(() => game.server.Store.GetBlob(GameController.playerManager.player.id) != null, 600));
            File.Delete(map);
            GameController.instance.RecoverFarm(GameController.playerManager.player.id);
            Assert.True(game.RunUntil(() => File.Exists(map), 300));
            game.RunFrames(3);
            Assert.True(game.RunUntilLoaded(3000));
            Assert.Equal(coins, GameController.store.coins);
        }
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
