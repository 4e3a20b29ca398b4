using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Panels on a job's path open from what the player presses and show their content (prefab stand-ins, host/PrefabStandIns*.cs).</summary>
public class PanelTests
{
    static void LevelUp(GameHost game)
    {
        GameController.farmLevelController.AddExperience(GameController.farmLevelController.experienceForNextLevel);
        game.RunFrames(10);
    }

    static void DismissAll(GameHost game)
    {
        while (Panel.current != null)
        {
            Panel.current.Dismiss();
            game.RunFrames(10);
        }
    }

    static void Press(GameHost game, Transform panel, string button)
    {
        panel.Find(button).GetComponent<Button>().onClick.Invoke();
        game.RunFrames(30);
    }

    /// <summary>The rows a list shows (active ones under its content).</summary>
    static ListItem[] Rows(Component list)
    {
        return list.GetComponentsInChildren<ListItem>().Where(row => row.tagObject != null).ToArray();
    }

    /// <summary>The level-up to 2 unlocks the tractor and shows its hint; at the social level the HUD's social button opens the friends list, whose tab, leaderboards and manage buttons open theirs; it closes after a tab of fewer rows.</summary>
    [Fact]
    public void LevelUpHintAndSocialPanelsOpenFromTheirButtons()
    {
        using (var game = LoadedGame.Start())
        {
            int tractorLevel = Building.GetParameter<int>(typeof(Tractor), Params.MIN_FARM_LEVEL);
            Assert.True(GameController.farmLevel < tractorLevel);
            while (GameController.farmLevel < tractorLevel)
            {
                LevelUp(game);
            }
            Assert.True(game.RunUntil(() => Panel.IsShowing<HintsPanel>() && Panel.current.GetComponentInChildren<HintsView>() != null, 120));
            while (!GameController.showSocialFeatures)
            {
                LevelUp(game);
            }
            game.RunFrames(90);
            DismissAll(game);

            var social = GameController.socialListsManager;
            foreach (string name in new[] { "Neighbour", "Other" })
            {
                string id = Guid.NewGuid().ToString();
                game.server.Store.StartSession(new System.Text.Json.Nodes.JsonObject { ["id"] = id, ["localId"] = "other-device", ["name"] = name, ["level"] = 3 });
                Player other = null;
                social.FindPlayerByTag(PlayerManager.PlayerIdToTag(id), p => other = p);
                Assert.True(game.RunUntil(() => other != null && social.CanFollow(other), 300));
                social.Follow(other);
                Assert.True(game.RunUntil(() => social.IsFollowing(other), 300));
            }

            UIController.hud.socialButton.onClick.Invoke();
            Assert.True(game.RunUntil(() => Panel.IsShowing<SocialPanel>(), 60));
            Transform panel = Panel.current.transform;
            Press(game, panel, "Wrapper/Content/Categories/Tabs/Following");
            Assert.True(game.RunUntil(() => Rows(panel).Any(row => row.transform.Find("Name").GetComponent<Text>().text == "Neighbour"), 300));

            Press(game, panel, "Wrapper/Content/Header/LeaderboardsButton");
            Assert.True(Panel.IsShowing<LeaderboardsPanel>());
            Transform boards = Panel.current.transform;
            Press(game, boards, "Header/Categories/Likes");
            Assert.True(game.RunUntil(() => boards.GetComponentInChildren<LikesLeaderboardView>() != null && Rows(boards.GetComponentInChildren<LikesLeaderboardView>()).Length > 0, 300));
            Panel.current.Dismiss();
            game.RunFrames(10);

            Press(game, panel, "Wrapper/Content/Header/ManageButton");
            Assert.True(Panel.IsShowing<ManageSocialPanel>());
            InvitesView invites = Panel.current.GetComponentInChildren<InvitesView>();
            Press(game, invites.transform, "Header/CopyTag");
            Assert.Equal(GameController.playerManager.playerTag, UniClipboard.GetText());
            Transform manage = Panel.current.transform;
            Press(game, manage, "Header/Categories/Following");
            Assert.True(game.RunUntil(() => Rows(manage).Any(row => row.transform.Find("Name").GetComponent<Text>().text == "Neighbour"), 300));
            Panel.current.Dismiss();
            game.RunFrames(10);

            // The friends tab lists fewer rows than the two followed: the list closes with its surplus rows switched off.
            Press(game, panel, "Wrapper/Content/Categories/InactiveTabs/Friends");
            Assert.True(Rows(panel).Length < 2);
            Panel.current.Dismiss();
            Assert.False(Panel.IsShowing<SocialPanel>());
        }
    }

    /// <summary>On a new farm, a tap on the roadside shop lists its boxes and an empty one opens the sale creator; a tap on the competitions board shows the running competition's score on its goals bar, and its tabs the leaderboards.</summary>
    [Fact]
    public void RoadsideShopAndFishingCompetitionOpenFromTaps()
    {
        using (var game = new GameHost(Engine.NewDataPath()))
        {
            Func<double, string> date = hours => Utils.FormatDate(DateTime.UtcNow.AddHours(hours));
            game.server.Store.AddFishingEvent("{\"eventType\":\"FishingEvent\",\"startDate\":\"" + date(-1) + "\",\"endDate\":\"" + date(24)
                + "\",\"bonusType\":\"Bleak,Roach\",\"goals\":[100,200],\"leaderboard\":\"fishing\"}");
            game.Start();
            Assert.True(game.RunUntilLoaded(3000));
            MyRoadsideShop shop = GameObject.Find("/Buildings/Market/MyShop").GetComponent<MyRoadsideShop>();
            Assert.True(shop.OnClick(null));
            Assert.True(game.RunUntil(() => Panel.IsShowing<RoadsideShopPanel>(), 60));
            ListItem[] boxes = Rows(Panel.current);
            Assert.Equal(shop.GetBoxes().Count, boxes.Length);
            boxes.First(row => ((ShopBox)row.tagObject).isEmpty && !((ShopBox)row.tagObject).isExtender).OnClick(null);
            Assert.True(game.RunUntil(() => Panel.IsShowing<SaleCreatorPanel>(), 60));
            DismissAll(game);

            // The backend starts the competition at post-load.
            GlobalEventController controller = GameController.fishingEventsBoard.eventController;
            Assert.True(game.RunUntil(() => controller.isEventActive, 300));
            GameController.boat.Repair(true);
            Events.Trigger(GameEvent.Type.FISH_CAUGHT, Fish.CreateInstance(typeof(Bleak), 0.5f));
            Assert.True(game.RunUntil(() => game.server.Store.GetLeaderboard("fishing", 10).Count > 0, 300));
            // The catch's experience levels the new farm up: its panels come first.
            game.RunFrames(90);
            DismissAll(game);

            Assert.True(GameController.fishingEventsBoard.OnClick(null));
            Assert.True(game.RunUntil(() => Panel.IsShowing<FishingEventPanel>(), 60));
            Transform panel = Panel.current.transform;
            FishingEventInfoView info = panel.GetComponentInChildren<FishingEventInfoView>();
            Assert.Equal(((FishingEvent)controller.currentEvent).score.ToString(), info.transform.Find("ActiveInfo/ScoreInfo/Score").GetComponent<Text>().text);
            // The goals bar runs to the highest goal (200).
            Assert.Equal(((FishingEvent)controller.currentEvent).score / 200f, info.transform.Find("ProgressBar/Content").localScale.x, 3);
            Press(game, panel, "Header/Categories/Global");
            Assert.True(game.RunUntil(() => panel.GetComponentInChildren<FishingCompetitionLeaderboard>() != null && Rows(panel).Length > 0, 300));
            Press(game, panel, "Header/Categories/Friends");
            Assert.True(game.RunUntil(() => panel.GetComponentInChildren<FriendsCompetitionLeaderboardView>() != null && Rows(panel).Length > 0, 300));
        }
    }
    /// <summary>A tap on the farmhouse opens the home panel, whose tab buttons switch its tabs: the collectibles tab lists its cards by category; the settings' own tab buttons switch their panels.</summary>
    [Fact]
    public void HomePanelTabsOpenFromTheirButtons()
    {
        using (var game = LoadedGame.Start())
        {
            // The farmhouse opens at farm level 1.
            GameController.farmLevel = 1;
            GameController.home.OnClick(null);
            Assert.True(game.RunUntil(() => Panel.IsShowing<HomePanel>(), 60));
            Transform home = Panel.current.transform;
            Press(game, home, "Header/Tabs/Settings");
            Transform settings = home.GetComponentInChildren<SettingsView>().transform;
            Press(game, settings, "Header/Categories/Notifications");
            Assert.True(settings.Find("Content/NotificationsPanel").gameObject.activeSelf);
            Assert.False(settings.Find("Content/GeneralSettingsPanel").gameObject.activeSelf);

            Press(game, home, "Header/Tabs/Collectibles");
            CollectiblesView collectibles = home.GetComponentInChildren<CollectiblesView>();
            Assert.Equal(Storage.GetProducts<BuildingCollectible>(null).Count, Rows(collectibles).Length);
            Press(game, collectibles.transform, "Header/Categories/Hats");
            Assert.Equal(Storage.GetProducts<Hat>(null).Count, Rows(collectibles).Length);
        }
    }
}

/// <summary>The scenes the host registers hold what the scripts act on (host/Scenes.cs).</summary>
public class SceneTests
{
    /// <summary>The demo farm's scene is placed and started (its field planted, the tractor parked by its workshop); the city's car drives off its spawn.</summary>
    [Fact]
    public void DemoSceneIsStartedAndTrafficDrives()
    {
        Loader.demoMode = true;
        try
        {
            using (var game = new GameHost(Engine.NewDataPath()))
            {
                game.Start();
                Assert.True(game.RunUntilLoaded(3000));
                game.RunFrames(30);
                Decoration workshop = GameController.decorations.First(d => d is Workshop);
                Assert.Equal(workshop.transform.position + Vector3.up * .4f + Vector3.forward * .3f, GameController.tractor.transform.position);
                Assert.Contains(GameController.buildings.OfType<Field>(), f => !f.productionController.IsIdle());
                Assert.Contains(GameController.animals, a => a is Chicken);

                WaypointMovementController car = GameObject.Find("/City/Traffic/Car").GetComponent<WaypointMovementController>();
                Assert.True(game.RunUntil(() => car.currentWaypoint != null && car.currentWaypoint.name.StartsWith("Waypoint"), 300));
            }
        }
        finally
        {
            Loader.demoMode = false;
        }
    }
}
