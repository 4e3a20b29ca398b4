using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>The farm world's jobs (buildings, land, fishing, tractor, traffic, disco, ad buildings, gate).</summary>
public class WorldTests
{
    private static T Show<T>(GameHost game, Action show) where T : Component
    {
        show();
        game.RunFrames(5);
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    /// <summary>A finger handed to Headless taps the point on the map, in view: the camera's ray takes it to the object there.</summary>
    private static void Tap(GameHost game, Vector3 point)
    {
        Vector2 screen = Camera.main.WorldToScreenPoint(point);
        Assert.True(new Rect(0f, 0f, Screen.width, Screen.height).Contains(screen));
        Headless.TouchDown(0, screen);
        game.RunFrames(1);
        Headless.TouchUp(0);
        game.RunFrames(5);
    }

    /// <summary>A dropped building, tapped, is built, rushed for gems, opened, upgraded with its cards for coins; a broken one's ruin, tapped, is repaired.</summary>
    [Fact]
    public void BuildingIsConstructedRushedUpgradedAndRepaired()
    {
        using (var game = LoadedGame.Start())
        {
            GameController.farmLevel = 5;
            Well well = (Well)ES2UserTypeSupport.CreateComponent(typeof(Well));
            well.transform.position = new Vector3(6f, 0f, 6f);
            game.RunFrames(5);
            well.StartConstruction(false);
            game.RunFrames(5);
            int gems = GameController.store.gems;
            Show<RushButton>(game, () => Tap(game, well.transform.position)).Rush();
            Assert.True(game.RunUntil(() => well._buildingGiftBox != null && well._buildingGiftBox.gameObject.activeSelf, 60));
            Assert.True(GameController.store.gems < gems);
            well._buildingGiftBox.OnClick(null);
            Assert.True(well.constructionReady);

            Storage.Add(typeof(WellLevel2Card), new WellLevel2Card().GetTarget());
            GameController.store.coins += 1000;
            int coins = GameController.store.coins;
            Show<BuildingUpgradePanel>(game, () => UIController.instance.ShowBuildingUpgradePanel(well, null)).Upgrade();
            Assert.Equal(2, well.currentLevel);
            Assert.Equal(coins - well.GetUpgradePrice(2).count, GameController.store.coins);

            // The farm's bridge starts broken: a tap on the ruin under it offers the repair, pressed on the panel.
            Bridge bridge = GameController.bridge;
            Assert.False(bridge.IsRepaired());
            coins = GameController.store.coins;
            var repair = Show<AbandonedBuildingPanel>(game, () => Tap(game, bridge.transform.position));
            repair.transform.Find("RepairButton").GetComponent<Button>().onClick.Invoke();
            Assert.True(game.RunUntil(() => bridge.IsRepaired(), 90));
            Assert.Equal(coins - bridge.GetRepairPrice().count, GameController.store.coins);
        }
    }

    /// <summary>A click on the tractor starts its engine and shows the input panel; the harvest button lowers the harrows; a finger on the steering wheel turns the front wheels; a finger dragging the map takes the camera off the tractor, which stops the engine.</summary>
    [Fact]
    public void TractorStartsHarrowsAndStops()
    {
        using (var game = LoadedGame.Start())
        {
            Assert.True(game.RunUntil(() => GameController.tractor != null, 60));
            TractorController tractor = GameController.tractor;
            Transform panel = UIController.tractorPanel;
            Assert.True(tractor.OnClick(null));
            Assert.True(tractor.engineOn && panel.gameObject.activeSelf);
            panel.Find("HarvestButton").GetComponent<Button>().onClick.Invoke();
            Assert.True(tractor.transform.Find("Harrows").gameObject.activeSelf);
            // A finger on the steering wheel, moved to the side, turns the front wheels: the engine runs on.
            Transform wheel = panel.Find("SteeringWheel");
            Headless.TouchDown(0, wheel.position);
            ExecuteEvents.Execute(wheel.gameObject, new PointerEventData(EventSystem.current) { pointerId = 0, position = wheel.position }, ExecuteEvents.pointerDownHandler);
            game.RunFrames(1);
            Headless.TouchMove(0, wheel.position + new Vector3(150f, 0f));
            game.RunFrames(10);
            Assert.NotEqual(0f, tractor.GetComponentsInChildren<WheelCollider>().Max(w => Mathf.Abs(w.steerAngle)));
            Headless.TouchUp(0);
            game.RunFrames(2);
            Assert.True(tractor.engineOn);
            Headless.TouchDown(0, new Vector2(300f, 200f));
            game.RunFrames(1);
            Headless.TouchMove(0, new Vector2(200f, 200f));
            game.RunFrames(2);
            Headless.TouchUp(0);
            game.RunFrames(2);
            Assert.False(tractor.engineOn);
        }
    }

    /// <summary>On a loaded farm each visitor has come back with its saved quest and parks in its own slot.</summary>
    [Fact]
    public void VisitorsParkWithTheirQuests()
    {
        using (var game = LoadedGame.Start())
        {
            Assert.NotEmpty(GameController.parking.slots);
            Assert.All(GameController.parking.slots, s => Assert.True(s.isOccuppied && s.visitor.visitorName == s.visitorName && s.visitor.farmEvent is Quest));
        }
    }

    /// <summary>Vehicles waiting for each other in a circle that does not hold the asking one end the search (no endless recursion).</summary>
    [Fact]
    public void TrafficCycleSearchEndsOnACircleBehind()
    {
        Engine.Reset();
        var cars = Enumerable.Range(0, 3).Select(i => new GameObject("Car" + i).AddComponent<WaypointMovementController>()).ToArray();
        FieldInfo collided = typeof(WaypointMovementController).GetField("_collidedObjects", BindingFlags.NonPublic | BindingFlags.Instance);
        Action<int, int> ahead = (a, b) => ((List<WaypointMovementController>)collided.GetValue(cars[a])).Add(cars[b]);
        ahead(0, 1); ahead(1, 2); ahead(2, 1);
        Assert.False(cars[0].FindCycle());
        Assert.True(cars[1].FindCycle());
    }

    /// <summary>A car held before a locked waypoint and then switched off lets go of it: its opening reaches the car no more.</summary>
    [Fact]
    public void CarSwitchedOffWhileHeldByALockedWaypointIsLetGo()
    {
        Engine.Reset();
        Waypoint here = new GameObject("Here").AddComponent<Waypoint>(), locked = new GameObject("Locked").AddComponent<Waypoint>();
        locked.transform.position = new Vector3(5f, 0f, 0f);
        here.next.Add(locked);
        locked.SetLocked(true);
        var car = new GameObject("Car", typeof(Rigidbody)).AddComponent<WaypointMovementController>();
        car.FollowPath(here);
        car.gameObject.SetActive(false);
        int released = 0;
        here.triggerCallback += (w, isOn) => released += isOn ? 0 : 1;
        locked.SetLocked(false);
        Assert.Equal(0, released);
    }

    /// <summary>The disco party is paid in coins, starts with its layer and ends after its duration, the hummer's model shown again.</summary>
    [Fact]
    public void DiscoPartyStartsAndEnds()
    {
        using (var game = LoadedGame.Start())
        {
            DiscoHummer hummer = GameController.instance.discoHummer;
            GameController.store.coins += hummer.price;
            int coins = GameController.store.coins;
            Show<DiscoPanel>(game, () => hummer.OnClick(null)).StartDisco();
            Assert.True(game.RunUntil(() => hummer.DiscoStarted(), 120));
            Assert.Equal(coins - (hummer.price - hummer.priceNextActivation), GameController.store.coins);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<DiscoLayer>());
            Assert.True(game.RunUntil(() => !hummer.DiscoStarted(), (hummer.duration + 2) * 30));
            game.RunFrames(2);
            Assert.Null(UnityEngine.Object.FindObjectOfType<DiscoLayer>());
            Assert.True(hummer.transform.Find("Model").gameObject.activeSelf);
        }
    }

    /// <summary>With no ad to show, the cinema offers no ticket and the gift tree no ad; nothing is paid.</summary>
    [Fact]
    public void AdBuildingsWithoutAdPayNothing()
    {
        using (var game = LoadedGame.Start())
        {
            GameController.farmLevel = 10;
            Cinema cinema = Town.cinema;
            CinemaPanel panel = Show<CinemaPanel>(game, () => UIController.instance.ShowPanel<CinemaPanel>(cinema.GetPanelPrefab(), cinema));
            Assert.False(panel._watchAdButton.interactable);
            int coins = GameController.store.coins;
            panel._watchAdButton.onClick.Invoke();
            game.RunFrames(90);
            Assert.Equal(0, cinema.adsWatched);
            Assert.Equal(coins, GameController.store.coins);

            ChristmasGiftTree tree = UnityEngine.Object.FindObjectOfType<ChristmasGiftTree>();
            Assert.False(tree.IsAdAvailable());
            Show<ChristmasGiftTreePanel>(game, () => UIController.instance.ShowPanel<ChristmasGiftTreePanel>(tree.GetPanelPrefab(), tree));
            Assert.Null(tree.currentGift);
            // The tree taken down lets go of its own listener only: the others still hear ad events.
            int heard = 0;
            Events.Register(e => heard++, GameEvent.Type.AD_WATCHED);
            UnityEngine.Object.Destroy(tree.gameObject);
            game.RunFrames(2);
            Events.Trigger(GameEvent.Type.AD_WATCHED, typeof(Cinema));
            Assert.Equal(1, heard);
        }
    }

    /// <summary>The gate shows the farm name and follows a rename; a click opens the farmer's diary; the atlas counts what the level unlocks.</summary>
    [Fact]
    public void GateShowsFarmNameAndAtlasFollowsLevel()
    {
        using (var game = LoadedGame.Start())
        {
            Gate gate = GameController.farmGate;
            Assert.Equal(GameController.farmName, gate.textMesh.text);
            GameController.farmName = "Renamed";
            Events.Trigger(GameEvent.Type.FARM_RENAMED, null);
            Assert.Equal("Renamed", gate.textMesh.text);
            Assert.Equal(1, Show<FarmersDiaryPanel>(game, () => gate.OnClick(null)).page);

            FarmerAtlas.Page page = GameController.farmerAtlas.pages[0];
            GameController.farmLevel = 1;
            int low = page.collected;
            GameController.farmLevel = 100;
            Assert.True(page.collected > low);
            Assert.Equal(1f, page.progress);
        }
    }

    /// <summary>Land is bought with land deeds: the area clears, the land expands and experience is paid; its fences ring it.</summary>
    [Fact]
    public void LandIsBoughtWithDeeds()
    {
        using (var game = LoadedGame.Start())
        {
            GameController.farmLevel = 5;
            AreaForSale area = UnityEngine.Object.FindObjectOfType<AreaForSale>();
            Assert.True(UnityEngine.Object.FindObjectsOfType<AreaForSaleFence>().Length > 0);
            int price = area.GetPrice().count;
            Storage.Add(typeof(LandDeed), price + 1);
            bool expanded = false;
            Events.Register(e => expanded = true, GameEvent.Type.LAND_EXPANDED);
            Show<AreaForSalePanel>(game, () => UIController.instance.ShowObstaclePanel(area)).Buy();
            Assert.True(game.RunUntil(() => !area.gameObject.activeSelf, 60));
            Assert.True(expanded && area.state.isDestroyed);
            Assert.Equal(1, Storage.GetCount(typeof(LandDeed)));
        }
    }

    /// <summary>A lure is thrown from the boat, a fish bites after six seconds and is fought until caught (a few throws at most) by holding the fishing panel, which shows while the player fishes; closing the fish caught panel pays the reward.</summary>
    [Fact]
    public void FishBitesAndIsCaught()
    {
        using (var game = LoadedGame.Start())
        {
            FishingBoat boat = GameController.boat.fishingBoat;
            GameObject panel = UIController.boatPanel.gameObject;
            Storage.Add(typeof(Lure), 5);
            Fish caught = null;
            boat.controller.onFishCaught += (fish, model) => caught = fish;
            for (int i = 0; i < 5 && caught == null; i++)
            {
                Assert.True(boat.StartFishing(new Lure()));
                Assert.True(panel.activeSelf);
                Assert.True(game.RunUntil(() => boat.controller.state == FishingController.State.BaitTaken, 200));
                // The player's finger on the panel (the UI's press, as the event system sends it): held until the fish
                // takes and while it is short of the middle, lifted while it is past it.
                bool held = false;
                Assert.True(game.RunUntil(() =>
                {
                    bool pull = boat.controller.state == FishingController.State.BaitTaken || boat.controller.fishResistance < 0.5f;
                    if (pull && !held)
                    {
                        Headless.TouchDown(0, new Vector2(1200f, 100f));
                        game.RunFrames(1);
                        ExecuteEvents.Execute(panel, new PointerEventData(EventSystem.current) { pointerId = 0 }, ExecuteEvents.pointerDownHandler);
                    }
                    else if (!pull && held)
                    {
                        Headless.TouchUp(0);
                    }
                    held = pull;
                    return !boat.controller.isFishing;
                }, 3000));
                if (held)
                {
                    Headless.TouchUp(0);
                }
                Assert.False(panel.activeSelf);
            }
            Assert.NotNull(caught);
            Assert.Equal(caught.mass, FishingRegistry.instance.GetBestMass(caught.GetType()));
            Assert.True(boat.controller.reward.Count<Experience>() >= caught.GetExperience());
            Fish claimed = null;
            boat.controller.onFishClaimed += fish => claimed = fish;
            Assert.True(game.RunUntil(() => Panel.IsShowing<FishCaughtPanel>(), 60));
            int exp = GameController.farmLevelController.totalExperience;
            Panel.current.transform.Find("OkButton").GetComponent<Button>().onClick.Invoke();
            Assert.Same(caught, claimed);
            Assert.Equal(exp + boat.controller.reward.Count<Experience>(), GameController.farmLevelController.totalExperience);
        }
    }

    /// <summary>A fishing competition from the backend keeps the heaviest catch of each listed fish and sends the sum to its leaderboard.</summary>
    [Fact]
    public void FishingCompetitionScoresBestCatches()
    {
        using (var game = new GameHost(Engine.NewDataPath()))
        {
            Func<double, string> date = hours => Utils.FormatDate(DateTime.UtcNow.AddHours(hours));
            game.server.Store.AddFishingEvent("{\"eventType\":\"FishingEvent\",\"startDate\":\"" + date(-1) + "\",\"endDate\":\"" + date(24)
                + "\",\"bonusType\":\"Bleak,Roach\",\"goals\":[100,200],\"leaderboard\":\"fishing\"}");
            game.Start();
            Assert.True(game.RunUntilLoaded(3000));
            // The backend starts the competition at post-load.
            GlobalEventController controller = GameController.fishingEventsBoard.eventController;
            Assert.True(game.RunUntil(() => controller.isEventActive, 300));
            game.RunFrames(30);
            foreach (Fish fish in new[] { Fish.CreateInstance(typeof(Bleak), 0.5f), Fish.CreateInstance(typeof(Bleak), 0.25f), Fish.CreateInstance(typeof(Roach), 0.3f) })
            {
                Events.Trigger(GameEvent.Type.FISH_CAUGHT, fish);
            }
            Assert.Equal(80, ((FishingEvent)controller.currentEvent).score);
            // Each catch sends the score; the board ends with the best.
            Assert.True(game.RunUntil(() => game.server.Store.GetLeaderboard("fishing", 10).Count > 0
                && (long)game.server.Store.GetLeaderboard("fishing", 10)[0]["score"] == 80, 300));
        }
    }
}
