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
            game.QuitSaved();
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

    /// <summary>A decoration placed on the farm is saved, loaded, and saved again with the loaded farm.</summary>
    [Fact]
    public void PlacedDecorationStaysThroughTwoLoads()
    {
        string data;
        using (var game = LoadedGame.Start())
        {
            data = game.dataPath;
            var flowers = (Decoration)ES2UserTypeSupport.CreateComponent(typeof(NectarSource));
            flowers.OnBeforeMapPlace();
            game.RunFrames(5);
            game.QuitSaved();
        }
        for (int run = 0; run < 2; run++)
        {
            using (var game = new GameHost(data))
            {
                game.Start();
                Assert.True(game.RunUntilLoaded(3000));
                Assert.Contains(GameController.decorations, d => d is NectarSource);
                game.QuitSaved();
            }
        }
    }
}
