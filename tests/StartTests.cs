using System;
using System.IO;
using Xunit;

/// <summary>J1/J2: the game starts through the host, reaches its loaded farm, saves on quit and loads that save on the next start.</summary>
public class StartTests
{
    [Fact]
    public void NewFarmIsSavedOnQuitAndLoadedOnNextStart()
    {
        string data = Path.Combine(Path.GetTempPath(), "farm-" + Guid.NewGuid().ToString("N"));
        string name;
        int level, coins;
        using (var game = new GameHost(data))
        {
            game.Start();
            Assert.True(game.RunUntilLoaded(3000));
            Assert.NotNull(GameController.introMode);
            game.RunFrames(30);
            GameController.farmName = "Test Farm";
            GameController.store.coins += 7;
            name = GameController.farmName;
            level = GameController.farmLevel;
            coins = GameController.store.coins;
            game.Quit();
        }
        Assert.True(File.Exists(GameSerializer.DefaultSaveData().metaDataPath));
        using (var game = new GameHost(data))
        {
            game.Start();
            Assert.True(game.RunUntilLoaded(3000));
            Assert.Null(GameController.introMode);
            Assert.Equal(name, GameController.farmName);
            Assert.Equal(level, GameController.farmLevel);
            Assert.Equal(coins, GameController.store.coins);
        }
    }
}
