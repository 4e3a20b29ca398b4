using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Issue 13, farm jobs: queued production, storage and shop rules, bees and flower beds, pets.</summary>
public class FarmJobsTests
{
    /// <summary>The player comes back after the absence: the game pauses, the clock moves on, the game resumes.</summary>
    static void Away(GameHost game, int seconds)
    {
        Headless.Pause(true);
        TimeSync.DEBUG_OFFSET = -seconds;
        Headless.Pause(false);
        game.RunFrames(5);
    }

    /// <summary>J8: the fisherman's queue (the intro started a batch): queuing another takes its lure; after three hours away the running and the queued batches are made, then it stops.</summary>
    [Fact]
    public void QueuedProductionCatchesUpThroughItsQueue()
    {
        try
        {
            using (var game = LoadedGame.Start())
            {
                QueuedProductionController fisherman = GameController.buildings.OfType<Fisherman>().Single().productionController;
                Assert.True(fisherman.IsBusyWith(typeof(FishFillet)));
                Storage.Add(typeof(Lure), 1 - Storage.GetCount(typeof(Lure)));
                int fillets = Storage.GetCount(typeof(FishFillet));
                Recipe recipe = RecipesManager.GetRecipe<FishFillet>();
                fisherman.Enqueue(recipe);
                Assert.Equal(0, Storage.GetCount(typeof(Lure)));
                Assert.Single(fisherman.queue);
                Away(game, 3 * 3600);
                Assert.Equal(fillets + 2 * recipe.reward.Count<FishFillet>(), Storage.GetCount(typeof(FishFillet)));
                Assert.True(fisherman.IsIdle());
                Assert.Empty(fisherman.queue);
            }
        }
        finally
        {
            TimeSync.DEBUG_OFFSET = 0;
        }
    }
}
