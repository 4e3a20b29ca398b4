using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>The farm shop lists what the sheets price and places what is bought by a drag from its row onto the map.</summary>
public class ShopTests
{
    /// <summary>Opens the shop from the HUD button on the tab of the type (a tap on the tab button) and finds the type's row.</summary>
    static ListItem OpenRow(GameHost game, Type type, int tab)
    {
        return Rows(game, tab).First(r => ((Shop.Item)r.tagObject).type == type);
    }

    /// <summary>Opens the shop from the HUD button on a tab (a tap on the tab button): its rows.</summary>
    static ListItem[] Rows(GameHost game, int tab)
    {
        if (!Panel.IsShowing<ShopPanel>())
        {
            UIController.hud.shopButton.onClick.Invoke();
            Assert.True(game.RunUntil(() => Panel.IsShowing<ShopPanel>(), 60));
        }
        var shop = (ShopPanel)Panel.current;
        shop.GetComponentInChildren<TabGroup>().GetButton(tab).onClick.Invoke();
        return Enumerable.Range(0, shop.listContainer.childCount).Select(i => shop.listContainer.GetChild(i).GetComponent<ListItem>())
            .Where(r => r.gameObject.activeSelf).ToArray();
    }

    /// <summary>The finger presses the row (the UI's press, as the event system sends it to UI), moves out onto the map over the place, follows it while the camera follows the drag, and is lifted.</summary>
    static void DragTo(GameHost game, ListItem row, Vector3 place)
    {
        // The press lands on the shop panel (its middle), so the shop stays open.
        var corners = new Vector3[4];
        ((RectTransform)Panel.current.transform).GetWorldCorners(corners);
        Vector2 press = RectTransformUtility.WorldToScreenPoint(null, (corners[0] + corners[2]) / 2f);
        Headless.TouchDown(0, press);
        game.RunFrames(1);
        ExecuteEvents.Execute(row.gameObject, new PointerEventData(EventSystem.current) { pointerId = 0, position = press, pressPosition = press }, ExecuteEvents.pointerDownHandler);
        for (int i = 0; i < 40; i++)
        {
            Headless.TouchMove(0, Camera.main.WorldToScreenPoint(place));
            game.RunFrames(1);
        }
        Headless.TouchUp(0);
        game.RunFrames(15);
    }

    [Fact]
    public void BuildingAndAnimalAreBoughtFromTheirRowsPlacedAndSaved()
    {
        string data;
        Vector3 place = new Vector3(9f, 0f, 9f);
        using (var game = LoadedGame.Start())
        {
            data = game.dataPath;
            GameController.farmLevel = 1;
            GameController.store.coins = 1000;
            int coins = GameController.store.coins;
            DragTo(game, OpenRow(game, typeof(Henhouse), 0), place);
            Henhouse henhouse = GameController.buildings.OfType<Henhouse>().Single();
            Assert.Equal(coins - 100, GameController.store.coins);
            Assert.Equal(place.x, henhouse.transform.position.x, 1);
            Assert.Equal(place.z, henhouse.transform.position.z, 1);
            Assert.False(GameController.map.IsFree(henhouse.GetBounds(), null));
            Assert.False(henhouse.constructionReady);

            // Built as a player has it built: rushed for gems, its gift box opened.
            UIController.instance.ShowPanel<BuildingConstructionPanel>(Prefabs.UI_BUILDING_CONSTRUCTION_PANEL, henhouse);
            game.RunFrames(5);
            UnityEngine.Object.FindObjectOfType<RushButton>().Rush();
            Assert.True(game.RunUntil(() => henhouse._buildingGiftBox != null && henhouse._buildingGiftBox.gameObject.activeSelf, 60));
            henhouse._buildingGiftBox.OnClick(null);
            Assert.True(henhouse.constructionReady);

            // A tap on the built, empty henhouse opens the shop on its animal, brought into view.
            henhouse.OnClick(null);
            Assert.True(game.RunUntil(() => Panel.IsShowing<ShopPanel>(), 60));
            var shop = (ShopPanel)Panel.current;
            Func<Type> inView = () => ((Shop.Item)shop.listContainer.GetChild(shop.layout.scrollPosition).GetComponent<ListItem>().tagObject).type;
            Assert.Equal(typeof(Chicken), inView());
            UIController.instance.ShowShopPanel(typeof(Cow));
            Assert.Equal(typeof(Cow), inView());
            shop.Dismiss();

            // The bought chicken counts against the chickens the farm may have.
            InstancesLimitManager.Add(typeof(Chicken), 1);
            int used = InstancesLimitManager.GetInstancesUsedFor(typeof(Chicken));
            coins = GameController.store.coins;
            DragTo(game, OpenRow(game, typeof(Chicken), 1), henhouse.transform.position);
            Chicken chicken = Assert.IsType<Chicken>(Assert.Single(henhouse.animals));
            Assert.Same(henhouse, chicken.building);
            Assert.Contains(chicken, GameController.animals);
            Assert.Equal(coins - 50, GameController.store.coins);
            Assert.Equal(used + 1, InstancesLimitManager.GetInstancesUsedFor(typeof(Chicken)));
            game.QuitSaved();
        }
        using (var game = new GameHost(data))
        {
            game.Start();
            Assert.True(game.RunUntilLoaded(3000));
            Henhouse henhouse = GameController.buildings.OfType<Henhouse>().Single();
            Assert.Equal(place.x, henhouse.transform.position.x, 1);
            Assert.IsType<Chicken>(Assert.Single(henhouse.animals));
        }
    }

    /// <summary>Too few coins (the currency shop is offered), a taken place, a locked type, a type at its limit: nothing is placed, nothing charged.</summary>
    [Fact]
    public void DropWithTooFewCoinsOnATakenPlaceLockedOrPastTheLimitPlacesNothing()
    {
        using (var game = LoadedGame.Start())
        {
            GameController.farmLevel = 3;
            Vector3 place = new Vector3(9f, 0f, 9f);
            // The farm's home, its bridge (repaired, not bought), the queued production buildings' base class and the wild bird are not for sale: no row (a cowshed has one).
            Type[] buildings = Rows(game, 0).Select(r => ((Shop.Item)r.tagObject).type).ToArray();
            Assert.True(buildings.Contains(typeof(Cowshed)) && !buildings.Intersect(new[] { typeof(Home), typeof(Bridge), typeof(QueuedProductionBuilding) }).Any());
            Assert.DoesNotContain(typeof(WildAnimal), Rows(game, 1).Select(r => ((Shop.Item)r.tagObject).type));
            GameController.store.coins = 299;
            DragTo(game, OpenRow(game, typeof(Cowshed), 0), place);
            Assert.Empty(GameController.buildings.OfType<Cowshed>());
            Assert.Equal(299, GameController.store.coins);
            Assert.True(game.RunUntil(() => Panel.IsShowing<CurrencyShopPanel>(), 60));
            Panel.DismissCurrent(true);

            GameController.store.coins = 1000;
            DragTo(game, OpenRow(game, typeof(Cowshed), 0), GameController.buildings.OfType<Home>().Single().transform.position);
            Assert.Empty(GameController.buildings.OfType<Cowshed>());
            Assert.Equal(1000, GameController.store.coins);

            // A row locked below its level (the pigpen's 6) shows its lock and does not leave the list.
            ListItem locked = OpenRow(game, typeof(Pigpen), 0);
            Assert.True(locked.transform.Find("Lock").gameObject.activeSelf);
            DragTo(game, locked, place);
            Assert.Empty(GameController.buildings.OfType<Pigpen>());

            // One cowshed allowed: once it is bought its row is greyed and no longer leaves the list.
            InstancesLimitManager.Add(typeof(Cowshed), 1);
            DragTo(game, OpenRow(game, typeof(Cowshed), 0), place);
            Assert.Single(GameController.buildings.OfType<Cowshed>());
            Assert.Equal(700, GameController.store.coins);
            ListItem row = OpenRow(game, typeof(Cowshed), 0);
            Assert.False(row.dragEnabled);
            Assert.NotEqual(Color.white, row.GetCachedComponent<UnityEngine.UI.Image>("Icon").color);
            DragTo(game, row, place + new Vector3(6f, 0f, 0f));
            Assert.Single(GameController.buildings.OfType<Cowshed>());
            Assert.Equal(700, GameController.store.coins);
        }
    }

    /// <summary>While the promo guy's decorations promotion runs, a decoration it lists is shown and charged at its promotion price.</summary>
    [Fact]
    public void DecorationInThePromotionIsShownAndChargedItsPromotionPrice()
    {
        using (var game = LoadedGame.Start())
        {
            // The clock moves on to Saturday, in the decorations promotion (Thursday to Monday).
            game.server.ClockOffset = TimeSpan.FromDays(((int)DayOfWeek.Saturday - (int)DateTime.Now.DayOfWeek + 7) % 7);
            GameController.unbiasedTime.SyncWitNetwork(() => { });
            Assert.True(game.RunUntil(() => GameController.promoGuyStand.eventController.activePromo?.IsDecorationsPromo() == true, 300));
            GameController.farmLevel = 1;
            GameController.store.coins = 1000;
            ListItem row = OpenRow(game, typeof(FenceDecoration), 2);
            Assert.Equal("75", row.GetCachedComponent<UnityEngine.UI.Text>("Price").text);
            DragTo(game, row, new Vector3(9f, 0f, 9f));
            Assert.Single(GameController.decorations.OfType<FenceDecoration>());
            Assert.Equal(925, GameController.store.coins);
        }
    }
}
