using System;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>The game starts through the host, reaches its loaded farm, saves on quit and loads that save on the next start.</summary>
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
            // A controller failing to write: the save is refused and said so, and the saved files stay as they were.
            Assert.True(game.RunUntil(() => !Backend.instance.HasUnsavedState(), 300));
            string controllers = GameSerializer.DefaultSaveData().controllersDataPath;
            byte[] saved = File.ReadAllBytes(controllers);
            GameSerializer.RegisterController("GameSettings", new FailingController());
            try
            {
                GameController.serializer.SaveStateSync();
            }
            finally
            {
                GameSerializer.RegisterController(GameController.settings);
            }
            Assert.Equal(saved, File.ReadAllBytes(controllers));
            Assert.True(UIController.hud.saveFailButton.gameObject.activeSelf);
        }
    }

    private class FailingController : SerializableObject
    {
        public void WriteState(ES2Writer writer)
        {
            throw new IOException("No space left on device");
        }

        public void ReadState(StateReader reader)
        {
        }
    }

    /// <summary>Decorations placed on the farm are saved, loaded, and saved again with the loaded farm; with that save's controllers file garbled, the backup set is read over the failed read's objects and each saved decoration stands once.</summary>
    [Fact]
    public void PlacedDecorationStaysThroughALoadAndARecovery()
    {
        string data;
        long[] ids;
        using (var game = LoadedGame.Start())
        {
            data = game.dataPath;
            var flowers = (Decoration)ES2UserTypeSupport.CreateComponent(typeof(NectarSource));
            flowers.OnBeforeMapPlace();
            // A fence refused at its drop is pooled and keeps its id: the placed fence takes the next.
            ((MapObject)ES2UserTypeSupport.CreateComponent(typeof(FenceDecoration))).Dispose();
            ((MapObject)ES2UserTypeSupport.CreateComponent(typeof(FenceDecoration))).OnBeforeMapPlace();
            ids = GameController.decorations.Select(d => d.id).ToArray();
            game.RunFrames(5);
            game.QuitSaved();
        }
        for (int run = 0; run < 2; run++)
        {
            if (run == 1)
            {
                string controllers = Path.Combine(data, GameSerializer.SAVED_OBJECTS);
                byte[] bytes = File.ReadAllBytes(controllers);
                for (int i = bytes.Length / 2; i < bytes.Length; i++)
                    bytes[i] ^= 0x5A;
                File.WriteAllBytes(controllers, bytes);
            }
            using (var game = new GameHost(data))
            {
                game.Start();
                Assert.True(game.RunUntilLoaded(3000));
                Assert.Equal(ids, GameController.decorations.Select(d => d.id));
                game.QuitSaved();
            }
        }
    }
}
