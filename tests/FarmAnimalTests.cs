using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>J8-J11, J15: animals fed and collected by swipe, production rushed for gems, caught up after absence and saved; beehive honey; pet care and droppings; hat cards and wearing hats.</summary>
public class FarmAnimalTests
{
    /// <summary>The swipe over an animal (the stand-in's raycasts hit nothing, so the test names the animal under the finger).</summary>
    class Feeder : AnimalFeeder
    {
        public Feeder(Type t) : base(null, t) { }
        public bool Over(Component a) { return OnSwipe(a.gameObject); }
    }

    class Collector : AnimalCollector
    {
        public Collector(Type t) : base(t) { }
        public bool Over(Component a) { return OnSwipe(a.gameObject); }
    }

    /// <summary>A building created as a saved map creates it, built at once, its gift box opened, with its animals.</summary>
    internal static T Place<T>(GameHost game, params Type[] animals) where T : AnimalBuilding
    {
        var building = (T)ES2UserTypeSupport.CreateComponent(typeof(T));
        building.OnBeforeMapPlace();
        building.StartConstruction(true);
        Assert.True(game.RunUntil(() => building._buildingGiftBox != null, 30));
        building._buildingGiftBox.OnClick(null);
        Assert.True(building.constructionReady);
        foreach (Type t in animals)
        {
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
            var cowshed = Place<Cowshed>(game, typeof(Cow), typeof(Cow));
            var cows = cowshed.animals.Select(a => (Cow)a).ToArray();
            Storage.Add(typeof(CowFeed), 1);
            var feeder = new Feeder(typeof(Cow));
            Assert.False(feeder.Over(cows[0]));
            Assert.True(cows[0].productionController.IsInProduction());
            Assert.Equal(0, Storage.GetCount(typeof(CowFeed)));
            Assert.Equal(1, cowshed.GetIdleAnimalCount());

            UIController.instance.ShowAnimalInfoPanel(cows[0], null);
            Assert.True(game.RunUntil(() => Panel.IsShowing<ProducingAnimalPanel>(), 60));
            game.RunFrames(35);
            int gems = GameController.store.gems, price = cows[0].productionController.GetRushPrice();
            ((ProducingAnimalPanel)Panel.current).rushButton.Rush();
            Assert.Equal(gems - price, GameController.store.gems);
            Panel.DismissCurrent(true);
            Assert.True(cowshed.HasReadyAnimal());
            int milk = Storage.GetCount(typeof(Milk));
            new Collector(typeof(Cow)).Over(cows[0]);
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
                Storage.Add(typeof(CowFeed), 2);
                var feeder = new Feeder(typeof(Cow));
                cowshed.animals.ForEach(cow => feeder.Over(cow));
                var first = ((Cow)cowshed.animals[0]).productionController;
                first.SpeedUp(0.5f);
                Headless.Pause(true);
                TimeSync.DEBUG_OFFSET = -(first.GetSecondsLeft() + 5);
                Headless.Pause(false);
                game.RunFrames(5);
                Assert.True(first.IsProductReady());
                Assert.True(((Cow)cowshed.animals[1]).productionController.IsInProduction());
                game.QuitSaved();
            }
            using (var game = new GameHost(data))
            {
                game.Start();
                Assert.True(game.RunUntilLoaded(3000));
                var cowshed = GameController.buildings.OfType<Cowshed>().Single();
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
            var flowers = (NectarSource)ES2UserTypeSupport.CreateComponent(typeof(NectarSource));
            flowers.transform.position = new Vector3(2f, 0f, 0f);
            flowers.OnBeforeMapPlace();
            var hive = Place<Beehive>(game, Enumerable.Repeat(typeof(Bee), 5).ToArray());
            Assert.True(game.RunUntil(() => hive.IsProductSpawned(), 900));
            Assert.Equal(0, flowers.nectar);
            int honey = Storage.GetCount(typeof(Honey));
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
            TimeSync.DEBUG_OFFSET = -12 * 3600;
            using (var game = new GameHost(data))
            {
                game.Start();
                Assert.True(game.RunUntilLoaded(3000));
                Pet pet = GameController.pets.Single();
                Assert.InRange(pet.state.health, 0.4f, 0.6f);
                Storage.Add(typeof(HealthPill), 1);
                UIController.instance.ShowAnimalInfoPanel(pet, null);
                Assert.True(game.RunUntil(() => Panel.IsShowing<PetInfoPanel>(), 60));
                float health = pet.state.health;
                ((PetInfoPanel)Panel.current).OnEat(new HealthPill());
                Assert.True(pet.state.health > health);
                Assert.Equal(0, Storage.GetCount(typeof(HealthPill)));
                Panel.DismissCurrent(true);

                Poo poo = UnityEngine.Object.FindObjectsOfType<Poo>().Single();
                int exp = GameController.farmLevelController.totalExperience;
                poo.Collect();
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
            Storage.Add(typeof(PirateHat), hat.GetTarget() - 1);
            Assert.True(hat.Collect(1));
            Assert.True(hat.IsUnlocked() && hat.IsWaitingForAction());
            Assert.False(hat.CanCollect(1));
            Assert.True(game.RunUntil(() => Panel.IsShowing<BonusItemPanel>(), 60));
            Transform panel = Panel.current.transform;
            Button button = panel.Find("Button").GetComponent<Button>();
            button.onClick.Invoke();
            Assert.True(game.RunUntil(() => panel.Find("Title").gameObject.activeSelf, 90));
            button.onClick.Invoke();
            Assert.False(Panel.IsShowing<BonusItemPanel>());

            var cow = (Cow)Place<Cowshed>(game, typeof(Cow)).animals.Single();
            int love = cow.love;
            cow.SetWearable(hat);
            Assert.Equal(love + (int)hat.GetPoints(), cow.love);
        }
    }
}
