using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Farm jobs: queued production, storage and shop rules, bees and flower beds, pets.</summary>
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

    /// <summary>The fisherman's queue (the intro started a batch): queuing another takes its lure; after three hours away the running and the queued batches are made, then it stops.</summary>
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

    /// <summary>A stall box is paid once and its held price kept at the next save; a card is counted once; a building placed while the farm saves is saved with it.</summary>
    [Fact]
    public void StallBoxCardAndSaveAreCountedOnce()
    {
        using (var game = LoadedGame.Start())
        {
            MyRoadsideShop shop = GameController.roadsideShop;
            int size = shop.size, gems = GameController.store.gems, boxPrice = shop.GetNextShoppingBoxPrice();
            // The stall's expand button: the rush button spends a held price, then the shop buys.
            var price = new ConfirmableProductCount(typeof(Gems), boxPrice);
            Assert.True(price.Spend());
            shop.BuyAnotherShoppingBox(price);
            Assert.Equal(size + 1, shop.size);
            Assert.Equal(gems - boxPrice, GameController.store.gems);
            var me = new System.Text.Json.Nodes.JsonObject { ["id"] = GameController.playerManager.playerId };
            Assert.True(game.RunUntil(() => (int?)game.server.Store.GetShop(me)?["size"] == size + 1, 300));
            game.RunFrames(10);
            TimeSync.DEBUG_OFFSET = -2;
            try { GameSerializer.instance.SaveStateSync(); } finally { TimeSync.DEBUG_OFFSET = 0; }
            Assert.Equal(gems - boxPrice, GameController.store.gems);

            int counted = 0;
            Events.Register(e => counted += e.GetObject<ProductCount>().type == typeof(PirateHat) ? 1 : 0, GameEvent.Type.PRODUCT_COLLECTED);
            Assert.True(new PirateHat().Collect(1));
            Assert.Equal(1, counted);

            bool saved = false;
            Events.Register(e => saved = true, GameEvent.Type.GAME_STATE_SAVED);
            GameSerializer.instance.SaveGameState();
            Assert.True(game.RunUntil(() =>
            {
                ((Building)ES2UserTypeSupport.CreateComponent(typeof(Well))).OnBeforeMapPlace();
                return saved;
            }, 300));
        }
    }

    /// <summary>A flower bed's tap opens its nectar panel; after the batch is done, the catch-up takes no nectar from a bee still carrying some.</summary>
    [Fact]
    public void FlowerBedShowsNectarAndCatchUpStopsAtTheBatch()
    {
        using (var game = LoadedGame.Start())
        {
            GameController.farmLevel = 10;
            NectarSource[] flowers = Enumerable.Range(0, 2).Select(i =>
            {
                var bed = (NectarSource)ES2UserTypeSupport.CreateComponent(typeof(NectarSource));
                bed.transform.position = new Vector3(2f + i, 0f, 0f);
                bed.OnBeforeMapPlace();
                return bed;
            }).ToArray();
            flowers[0].OnClick(null);
            Assert.True(game.RunUntil(() => Panel.IsShowing<NectarSourceInfoPanel>(), 60));
            Panel.DismissCurrent(true);

            var hive = FarmAnimalTests.Place<Beehive>(game, Enumerable.Repeat(typeof(Bee), 5).ToArray());
            BeehiveProductionController production = hive.productionController;
            Assert.True(game.RunUntil(() => hive.IsProductSpawned() && hive.animals.Any(b => ((Bee)b).IsCarrying()), 900));
            int nectar = flowers.Sum(f => f.nectar);
            production.RestoreProductionStates();
            Assert.Equal(production.steps, production.counter);
            Assert.Equal(nectar, flowers.Sum(f => f.nectar));
        }
    }

    /// <summary>A building panel shown again for another building refreshes its actions at once: the feed swipe is offered for the hungry cows.</summary>
    [Fact]
    public void ReusedBuildingPanelRefreshesAtOnce()
    {
        using (var game = LoadedGame.Start())
        {
            var fed = FarmAnimalTests.Place<Cowshed>(game, typeof(Cow));
            ((Cow)fed.animals.Single()).Eat();
            var hungry = FarmAnimalTests.Place<Cowshed>(game, typeof(Cow));
            UIController.instance.ShowBuildingInfoPanel(fed, p => { });
            Assert.True(game.RunUntil(() => Panel.IsShowing<AnimalBuildingInfoPanel>(), 60));
            game.RunFrames(35);
            ListItem feed = Panel.current.transform.Find("Actions/Content").GetChild(0).GetComponent<ListItem>();
            Assert.False(feed.dragEnabled);
            Panel.DismissCurrent(true);
            UIController.instance.ShowBuildingInfoPanel(hungry, p => { });
            Assert.True(game.RunUntil(() => Panel.IsShowing<AnimalBuildingInfoPanel>(), 60));
            game.RunFrames(2);
            Assert.True(Panel.current.transform.Find("Actions/Content").GetChild(0).GetComponent<ListItem>().dragEnabled);
        }
    }

    /// <summary>Choosing a pet brings it to the farm; its feed tab lists the silo's foods; a toy dragged out of its panel (which closes, and may open and close again meanwhile) is thrown when the finger lifts, lands, is played with, and a tap on the pet then adds its fun.</summary>
    [Fact]
    public void ChosenPetEatsSiloFoodsAndChasesADraggedToy()
    {
        using (var game = LoadedGame.Start())
        {
            GameController.farmLevel = 10;
            var quest = new Quest("Grandpa", new System.Collections.Generic.List<Task> { new Task(GameEvent.Type.PET_CHOSEN, null, 1) }, new Reward(), true, false);
            UIController.instance.ShowQuestPanel(quest);
            Assert.True(game.RunUntil(() => Panel.IsShowing<PetSelectionPanel>(), 60));
            Panel.current.transform.Find("Pets/Pet").GetComponent<Button>().onClick.Invoke();
            Pet pet = GameController.pets.Single();
            pet.state.fun = 0.5f;

            UIController.instance.ShowAnimalInfoPanel(pet, null);
            Assert.True(game.RunUntil(() => Panel.IsShowing<PetInfoPanel>(), 60));
            var panel = (PetInfoPanel)Panel.current;
            Func<ListItem[]> rows = () =>
            {
                Transform list = panel.transform.Find("Actions/Content");
                return Enumerable.Range(0, list.childCount).Select(i => list.GetChild(i)).Where(t => t.gameObject.activeSelf).Select(t => t.GetComponent<ListItem>()).ToArray();
            };
            Func<object[]> actions = () => rows().Select(i => i.tagObject).ToArray();
            panel.OnFeedClick();
            Assert.Contains(new Apple(), actions());
            Assert.Contains(new Carrot(), actions());
            Assert.DoesNotContain(new CowFeed(), actions());
            Assert.DoesNotContain(new HealthPill(), actions());

            Storage.Add(typeof(Stick), 1);
            panel.OnToysClick();
            ListItem toy = rows().First(i => i.tagObject is Stick);
            // The finger presses the toy's row, on the panel (a press there keeps it open), and drags the toy away.
            Vector2 finger = RectTransformUtility.WorldToScreenPoint(null, toy.transform.position);
            toy.OnPointerDown(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current) { pointerId = 0, position = finger });
            Headless.TouchDown(0, finger);
            game.RunFrames(2);
            Headless.TouchMove(0, finger - new Vector2(300f, 0f));
            Assert.True(game.RunUntil(() => !Panel.IsShowing<PetInfoPanel>(), 10));
            // While the toy is dragged, a tap on the pet opens its panel again and its close button closes it.
            pet.OnClick(null);
            Assert.True(game.RunUntil(() => Panel.IsShowing<PetInfoPanel>(), 10));
            panel.transform.Find("CloseButton").GetComponent<Button>().onClick.Invoke();
            // No finger-lift handler throws (that stops the others).
            string exception = null;
            Application.logMessageReceived += (message, stack, type) => exception = type == LogType.Exception ? message : exception;
            Headless.TouchUp(0);
            Assert.True(game.RunUntil(() => pet.toyController != null, 10));
            Assert.Null(exception);
            // The toy lands; the pet runs to it, plays, then asks for attention: a tap on the pet adds the fun.
            Assert.True(game.RunUntil(() => pet.toyController.state == ToyController.State.ATTENTION, 900));
            // The offer the farm's level brings meanwhile is closed first.
            Assert.True(game.RunUntil(() => Panel.IsShowing<SpecialOfferPanel>(), 300));
            Panel.DismissCurrent(true);
            float fun = pet.state.fun;
            Vector2 tap = Camera.main.WorldToScreenPoint(pet.transform.position);
            Headless.TouchDown(0, tap);
            game.RunFrames(2);
            Headless.TouchUp(0);
            Assert.True(game.RunUntil(() => pet.state.fun > fun, 60));
            Panel.DismissCurrent(true);
        }
    }
}
