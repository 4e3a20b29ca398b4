/*
 * Each test starts a loaded game and drives it frame by frame with RunFrames, or with RunUntil and
 * a frame budget, then checks the result: the roadside stall keeping its boxes, which special
 * offer each farm level gets, how the offer panel lays out different packs, a fishing competition
 * the game's server publishes once the clock moves on, and the REST client's error path. Before
 * another panel is shown, the open one is dismissed and a few frames are run.
 */
using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine.Networking;
using Xunit;

/// <summary>The stall, offers, fishing competitions and the REST client on a loaded farm against the server stand-in.</summary>
public class StoreOnlineTests
{
    [Fact]
    public void StallKeepsItsBoxesWhenItsPanelCloses()
    {
        using var game = LoadedGame.Start();
        var shop = GameController.roadsideShop;
        // The box count is taken before the panel opens, so the check after Dismiss catches any
        // box lost when the panel closes.
        int boxes = shop.GetBoxes().Count;
        UIController.instance.ShowRoadsideShopPanel(shop);
        Assert.True(game.RunUntil(() => Panel.IsShowing<RoadsideShopPanel>(), 10));
        Panel.current.Dismiss();
        game.RunFrames(5);
        Assert.Equal(boxes, shop.GetBoxes().Count);
        // One wheat is collected before the sale so the stall has the product the item sells.
        new ProductCount(typeof(Wheat), 1).Collect();
        // boxIndex 0 puts the item in the first box, and Assert.Same below checks that this same
        // object is stored there.
        var item = new RoadShopItem(new ProductCount(typeof(Wheat), 1), 4, true) { boxIndex = 0 };
        shop.Sell(item);
        Assert.Same(item, shop.GetBoxes()[0].item);
    }

    [Fact]
    public void OfferWaitsForItsLevel()
    {
        using var game = LoadedGame.Start();
        // A new farm (level 0) is offered nothing: the old packs' copies keep their packs' levels.
        Assert.Null(GameController.store.SelectSpecialOffer(0));
        // At level 7 the chosen offer is the cards pack, whose minLevel is 5; at level 8 the
        // fishing pack, with minLevel 8, is chosen instead.
        VirtualItem offer = GameController.store.SelectSpecialOffer(7);
        Assert.Equal(OfferType.CardsPack, offer.offerType);
        Assert.Equal(5, offer.minLevel);
        offer = GameController.store.SelectSpecialOffer(8);
        Assert.Equal(OfferType.FishingPack, offer.offerType);
        Assert.Equal(8, offer.minLevel);
    }

    [Fact]
    public void OfferPanelLaysOutChestsAndCurrencies()
    {
        using var game = LoadedGame.Start();
        // show opens the time-limited offer panel for the offer chosen at a level, waits up to 10
        // frames for it and returns the Wrapper/Items node the asserts look into.
        Func<int, UnityEngine.Transform> show = level =>
        {
            UIController.instance.ShowTimeLimitedOfferPanel(new IAPDiscount(GameController.store.SelectSpecialOffer(level), Utils.CurrentTime(), 1), null);
            Assert.True(game.RunUntil(() => Panel.IsShowing<SpecialOfferPanel>(), 10));
            return Panel.current.transform.Find("Wrapper/Items");
        };
        // The cards pack: three chests.
        Assert.True(show(5).Find("ChestPack").gameObject.activeSelf);
        // The panel is dismissed and five frames run so the next show does not find this panel
        // still current.
        Panel.current.Dismiss();
        game.RunFrames(5);
        // The tools pack: gems and coins in their own slots, the two tools in the tool slots.
        var pack = show(1).Find("ToolsPack");
        Assert.True(pack.gameObject.activeSelf);
        Assert.Equal("100", pack.Find("Gems/Text").GetComponent<UnityEngine.UI.Text>().text);
        Assert.True(pack.Find("Coins").gameObject.activeSelf);
        Assert.True(pack.Find("Tools/1").gameObject.activeSelf);
        Assert.False(pack.Find("Tools/2").gameObject.activeSelf);
        Panel.current.Dismiss();
        game.RunFrames(5);
        // A chest with currencies and tools: the chest's count is shown.
        var items = new System.Collections.Generic.List<ProductCount> { new ProductCount(TreasureChestProduct.FromChestType(typeof(TreasureChestSilver)), 2), new ProductCount(typeof(Gems), 50), new ProductCount(typeof(Coins), 500), new ProductCount(typeof(Saw), 3) };
        // This item is built by hand from a chest, gems, coins and saws, so its panel gets the
        // layout for a chest with currencies and tools.
        UIController.instance.ShowTimeLimitedOfferPanel(new IAPDiscount(new VirtualItem("chest_tools_pack", "chest_tools_pack", items), Utils.CurrentTime(), 1), null);
        Assert.True(game.RunUntil(() => Panel.IsShowing<SpecialOfferPanel>(), 10));
        Assert.Equal("2", Panel.current.transform.Find("Wrapper/Items/ChestCurrencyToolsPack/TreasureChest/Count").GetComponent<UnityEngine.UI.Text>().text);
    }

    [Fact]
    public void FishingCompetitionPublishedAfterATimeWithNoneStarts()
    {
        using var game = LoadedGame.Start();
        GlobalEventController controller = GameController.fishingEventsBoard.eventController;
        game.RunFrames(60);
        Assert.Null(controller.currentEvent);
        // An hour later (the events' cache time), the server has a competition.
        game.server.ClockOffset = TimeSpan.FromMinutes(61);
        bool synced = false;
        GameController.unbiasedTime.SyncWitNetwork(() => synced = true);
        Assert.True(game.RunUntil(() => synced, 300));
        // The dates come from the synced unbiased time. The event starts an hour before that time
        // and ends 24 hours after it, so it is running by the game's clock.
        Func<double, string> date = hours => Utils.FormatDate(GameController.unbiasedTime.UtcNow.AddHours(hours));
        game.server.Store.AddFishingEvent("{\"eventType\":\"FishingEvent\",\"startDate\":\"" + date(-1) + "\",\"endDate\":\"" + date(24)
            + "\",\"bonusType\":\"Bleak\",\"goals\":[100],\"leaderboard\":\"fishing\"}");
        Assert.True(game.RunUntil(() => controller.isEventActive, 300));
    }

    [Fact]
    public void RequestToAClosedPortEndsInTheErrorCallback()
    {
        using var game = LoadedGame.Start();
        // Binding to port 0 gets a free port from the system, and stopping the listener leaves
        // nothing listening there.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        var request = new RestClient.SimpleRequest("http://127.0.0.1:" + port + "/time", "POST", false);
        int errors = 0;
        request.errorHandler = r => { errors++; return true; };
        bool answered = false;
        new RestClient(null).Execute<int>(request, r => answered = true, null);
        Assert.True(game.RunUntil(() => errors > 0, 300));
        // After the first error, 30 more frames give any later retry or callback time to arrive,
        // so the counts below are final.
        game.RunFrames(30);
        Assert.Equal(1, errors);
        Assert.False(answered);
        // The request was used three times, yet the error handler ran only once and the success
        // callback never ran.
        Assert.Equal(3, request.useCount);
    }
}
