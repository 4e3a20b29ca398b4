/*
 * Tests drive farm animals through panels, swipes and taps the way a player would. Place builds an
 * animal building at once through the same creation path a saved map uses, opens its gift box and
 * assigns the animals. Swipe presses a panel row, moves the finger over a world point and lifts
 * it. CloseLevelPanels dismisses the hint and the offer that the first cowshed's level brings.
 * Tests that move the clock set TimeSync.DEBUG_OFFSET and reset it to zero in a finally block, so
 * later tests see real time. Two tests quit with a save and reopen a new GameHost on the same data
 * path to check the restored state.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>Animals fed and collected by swipe, production rushed for gems, caught up after absence and saved; beehive honey; pet care and droppings; hat cards and wearing hats.</summary>
public class FarmAnimalTests
{
    /// <summary>The action rows of the shown panel.</summary>
    static Transform Rows()
    {
        // The rows are looked up in Panel.current at call time, so this must be called while the
        // intended panel is showing.
        return Panel.current.transform.Find("Actions/Content");
    }

    /// <summary>The finger rests on an action row of the shown panel (pressed as UI, on the panel; a row's tooltip shows beside it), swipes out over the point and is lifted.</summary>
    static void Swipe(GameHost game, Transform row, Vector3 over)
    {
        // With no camera given, the row's world position is taken as its screen point, as on a
        // screen-space overlay canvas.
        Vector2 press = RectTransformUtility.WorldToScreenPoint(null, row.position);
        Headless.TouchDown(0, press);
        game.RunFrames(1);
        // The pointer-down goes straight to the row with pointer id 0, the same id as the touch,
        // so both name one finger.
        ExecuteEvents.Execute(row.gameObject, new PointerEventData(EventSystem.current) { pointerId = 0, position = press, pressPosition = press }, ExecuteEvents.pointerDownHandler);
        game.RunFrames(6);
        // If no tooltip is showing, the check passes; if one is, it must sit at the row.
        Assert.True(!Tooltip.isShowing || UnityEngine.Object.FindObjectOfType<Tooltip>().transform.position == row.position);
        for (int i = 1; i <= 10; i++)
        {
            // With i running from 1 to 10, the finger moves in tenths of the way, leaves the press
            // point at once and ends exactly on the screen point of the world position.
            Headless.TouchMove(0, Vector2.Lerp(press, Camera.main.WorldToScreenPoint(over), i / 10f));
            game.RunFrames(1);
        }
        Headless.TouchUp(0);
        // Two frames after the lift let the drop be handled before the caller checks its result.
        game.RunFrames(2);
    }

    /// <summary>Built, the first cowshed brings the new farm to level 3: the tractor's hint shows, then an offer; the player closes both.</summary>
    static void CloseLevelPanels(GameHost game)
    {
        // The hint is dismissed before waiting for the offer, because DismissCurrent closes
        // whichever panel is current.
        Assert.True(game.RunUntil(() => Panel.IsShowing<HintsPanel>(), 90));
        Panel.DismissCurrent(true);
        Assert.True(game.RunUntil(() => Panel.IsShowing<SpecialOfferPanel>(), 90));
        Panel.DismissCurrent(true);
    }

    /// <summary>A building created as a saved map creates it, built at once, its gift box opened, with its animals.</summary>
    internal static T Place<T>(GameHost game, params Type[] animals) where T : AnimalBuilding
    {
        var building = (T)ES2UserTypeSupport.CreateComponent(typeof(T));
        building.OnBeforeMapPlace();
        building.StartConstruction(true);
        // The gift box appears only after some frames, so the test waits for it for up to 30
        // frames.
        Assert.True(game.RunUntil(() => building._buildingGiftBox != null, 30));
        building._buildingGiftBox.OnClick(null);
        Assert.True(building.constructionReady);
        foreach (Type t in animals)
        {
            // One animal is created for each type given, and it is assigned to the building before
            // its own map placement.
            var animal = (ProducingAnimal)ES2UserTypeSupport.CreateComponent(t);
            building.AssignAnimal(animal);
            animal.OnBeforeMapPlace();
        }
        return building;
    }

    [Fact]
    public void CowsAreFedAndTheirMilkCollected()
    {
        using (var game = LoadedGame.Start())
        {
            // Two cows but, further down, only one feed, so exactly one cow can start producing.
            var cowshed = Place<Cowshed>(game, typeof(Cow), typeof(Cow));
            var cows = cowshed.animals.Select(a => (Cow)a).ToArray();
            CloseLevelPanels(game);
            Storage.Add(typeof(CowFeed), 1);
            cowshed.OnClick(null);
            Assert.True(game.RunUntil(() => Panel.IsShowing<AnimalBuildingInfoPanel>(), 60));
            // The panel is left for 35 frames before its rows are used; the same wait follows each
            // animal panel in these tests.
            game.RunFrames(35);
            // Row 0 is the feed action, dropped over the first cow.
            Swipe(game, Rows().GetChild(0), cows[0].transform.position);
            // The one feed goes to the first cow under the finger, and the swipe ends.
            Cow fed = cows.Single(c => c.productionController.IsInProduction());
            Assert.Equal(0, Storage.GetCount(typeof(CowFeed)));
            Panel.DismissCurrent(true);

            UIController.instance.ShowAnimalInfoPanel(fed, null);
            Assert.True(game.RunUntil(() => Panel.IsShowing<ProducingAnimalPanel>(), 60));
            game.RunFrames(35);
            // The gems and the rush price are read before the rush, so the exact amount spent can
            // be checked.
            int gems = GameController.store.gems, price = fed.productionController.GetRushPrice();
            ((ProducingAnimalPanel)Panel.current).rushButton.Rush();
            Assert.Equal(gems - price, GameController.store.gems);
            Panel.DismissCurrent(true);
            Assert.True(cowshed.HasReadyAnimal());
            int milk = Storage.GetCount(typeof(Milk));
            cowshed.OnClick(null);
            Assert.True(game.RunUntil(() => Panel.IsShowing<AnimalBuildingInfoPanel>(), 60));
            game.RunFrames(35);
            // Row 1 collects; swiped over the fed cow, it yields one milk and leaves both cows
            // idle.
            Swipe(game, Rows().GetChild(1), fed.transform.position);
            Assert.Equal(milk + 1, Storage.GetCount(typeof(Milk)));
            Assert.Equal(2, cowshed.GetIdleAnimalCount());
        }
    }

    [Fact]
    public void ProductionCatchesUpAfterAbsenceAndIsSaved()
    {
        try
        {
            string data;
            using (var game = LoadedGame.Start())
            {
                data = game.dataPath;
                var cowshed = Place<Cowshed>(game, typeof(Cow), typeof(Cow));
                // Both cows eat, so both start producing.
                cowshed.animals.ForEach(cow => ((Cow)cow).Eat());
                var first = ((Cow)cowshed.animals[0]).productionController;
                first.SpeedUp(0.5f);
                Headless.Pause(true);
                // The offset is five seconds past the first cow's remaining time: 100 s left gives
                // -105, so the first cow finishes while the second, not sped up, is still in
                // production.
                TimeSync.DEBUG_OFFSET = -(first.GetSecondsLeft() + 5);
                Headless.Pause(false);
                game.RunFrames(5);
                Assert.True(first.IsProductReady());
                Assert.True(((Cow)cowshed.animals[1]).productionController.IsInProduction());
                // The farm is saved on quitting, and its data path is kept for the second host.
                game.QuitSaved();
            }
            using (var game = new GameHost(data))
            {
                game.Start();
                Assert.True(game.RunUntilLoaded(3000));
                var cowshed = GameController.buildings.OfType<Cowshed>().Single();
                // The states are compared in the order of the building's animals: the first cow is
                // done, the second is still in progress.
                Assert.Equal(new[] { ProductionController.State.DONE, ProductionController.State.IN_PROGRESS },
                    cowshed.animals.Select(a => ((Cow)a).productionController.state));
            }
        }
        finally
        {
            TimeSync.DEBUG_OFFSET = 0;
        }
    }

    [Fact]
    public void BeesMakeHoneyThatIsCollectedFromTheHive()
    {
        using (var game = LoadedGame.Start())
        {
            // The flower bed is placed two units from the origin before the hive is built.
            var flowers = (NectarSource)ES2UserTypeSupport.CreateComponent(typeof(NectarSource));
            flowers.transform.position = new Vector3(2f, 0f, 0f);
            flowers.OnBeforeMapPlace();
            var hive = Place<Beehive>(game, Enumerable.Repeat(typeof(Bee), 5).ToArray());
            Assert.True(game.RunUntil(() => hive.IsProductSpawned(), 900));
            // By the time the honey appears, the bees have taken all of the bed's nectar.
            Assert.Equal(0, flowers.nectar);
            int honey = Storage.GetCount(typeof(Honey));
            // The tap collects exactly one honey, removes the spawned product and starts the next
            // batch.
            hive.OnClick(null);
            Assert.Equal(honey + 1, Storage.GetCount(typeof(Honey)));
            Assert.False(hive.IsProductSpawned());
            Assert.True(hive.productionController.IsInProduction());
        }
    }

    [Fact]
    public void PetIsHealedAfterAnAbsenceAndItsDroppingsCollected()
    {
        try
        {
            string data;
            using (var game = LoadedGame.Start())
            {
                data = game.dataPath;
                ((Pet)ES2UserTypeSupport.CreateComponent(typeof(Pet))).OnBeforeMapPlace();
                game.QuitSaved();
            }
            // The offset is set before the second host starts, so the loaded farm sees twelve
            // hours gone and the pet's health is between 0.4 and 0.6.
            TimeSync.DEBUG_OFFSET = -12 * 3600;
            using (var game = new GameHost(data))
            {
                game.Start();
                Assert.True(game.RunUntilLoaded(3000));
                Pet pet = GameController.pets.Single();
                Assert.InRange(pet.state.health, 0.4f, 0.6f);
                // Exactly one pill is added, so after the pet eats it the stock is zero.
                Storage.Add(typeof(HealthPill), 1);
                UIController.instance.ShowAnimalInfoPanel(pet, null);
                Assert.True(game.RunUntil(() => Panel.IsShowing<PetInfoPanel>(), 60));
                float health = pet.state.health;
                ((PetInfoPanel)Panel.current).OnEat(new HealthPill());
                Assert.True(pet.state.health > health);
                Assert.Equal(0, Storage.GetCount(typeof(HealthPill)));
                Panel.DismissCurrent(true);

                // Single requires exactly one dropping after the absence.
                Poo poo = UnityEngine.Object.FindObjectsOfType<Poo>().Single();
                int exp = GameController.farmLevelController.totalExperience;
                poo.Collect();
                // Collecting the dropping adds the POO_EXPERIENCE parameter to the total
                // experience.
                Assert.Equal(exp + Params.GetGeneralGameParam<int>("POO_EXPERIENCE"), GameController.farmLevelController.totalExperience);
            }
        }
        finally
        {
            TimeSync.DEBUG_OFFSET = 0;
        }
    }

    [Fact]
    public void LastHatCardUnlocksTheHatThatACowWears()
    {
        using (var game = LoadedGame.Start())
        {
            var hat = new PirateHat();
            // One card short of the target is stored: with a target of 10, nine are stored, and
            // collecting one more reaches it.
            Storage.Add(typeof(PirateHat), hat.GetTarget() - 1);
            Assert.True(hat.Collect(1));
            Assert.True(hat.IsUnlocked() && hat.IsWaitingForAction());
            // Once the hat is unlocked, no more cards can be collected.
            Assert.False(hat.CanCollect(1));
            Assert.True(game.RunUntil(() => Panel.IsShowing<BonusItemPanel>(), 60));
            Transform panel = Panel.current.transform;
            Button button = panel.Find("Button").GetComponent<Button>();
            // The first press brings up the title (waited for up to 90 frames); the second press
            // closes the panel.
            button.onClick.Invoke();
            Assert.True(game.RunUntil(() => panel.Find("Title").gameObject.activeSelf, 90));
            button.onClick.Invoke();
            Assert.False(Panel.IsShowing<BonusItemPanel>());

            var cow = (Cow)Place<Cowshed>(game, typeof(Cow)).animals.Single();
            CloseLevelPanels(game);
            int love = cow.love;
            UIController.instance.ShowAnimalInfoPanel(cow, null);
            Assert.True(game.RunUntil(() => Panel.IsShowing<ProducingAnimalPanel>(), 60));
            game.RunFrames(35);
            // The Hats tab fills the rows with the hats that can be worn.
            Panel.current.GetComponentsInChildren<CheckableButton>().Single(b => b.name == "Hats").onClick.Invoke();
            // The pirate hat's row is dropped slightly above the cow.
            Swipe(game, Rows().GetComponentsInChildren<ListItem>().Single(r => r.tagObject is PirateHat).transform, cow.transform.position + Vector3.up * 0.3f);
            Assert.Equal(hat, cow.GetWearable(Hat.KIND));
            // Wearing the hat adds its points, cast to int, to the cow's love.
            Assert.Equal(love + (int)hat.GetPoints(), cow.love);
        }
    }
}
