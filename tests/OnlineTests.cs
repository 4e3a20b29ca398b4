/*
 * Runs the started game against game.server, whose Store the tests read and write directly. They
 * plant other players, relationships, sales, likes and saved maps there, and check what the game's
 * own classes sent. Server calls are asynchronous, so each result is awaited with RunUntil and a
 * limit. AddPlayer and ServerPlayer seed and read player records, and Submit fills and sends a
 * login form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using UnityEngine.UI;
using Xunit;

/// <summary>The started game against the server stand-in, through the game's own classes.</summary>
public class OnlineTests
{
    /// <summary>A second player, stored on the server as another device's session would store it.</summary>
    static string AddPlayer(GameHost game, string name)
    {
        // A fresh Guid keeps each added player distinct from the device's own player and from
        // others added in the same test. The localId differs from this device's, so the record
        // looks like a session started elsewhere.
        string id = Guid.NewGuid().ToString();
        game.server.Store.StartSession(new JsonObject { ["id"] = id, ["localId"] = "other-device", ["name"] = name, ["level"] = 3 });
        return id;
    }

    static JsonObject ServerPlayer(GameHost game, string id)
    {
        // Looks a player up by the id property, passing the id as the only value of the lookup
        // array. The fields of the returned record are then read by name.
        return game.server.Store.FindPlayer(new JsonObject { ["propertyName"] = "id", ["array"] = new JsonArray(id) });
    }

    [Fact]
    public void SessionStartsAndRenameReachesServer()
    {
        using var game = LoadedGame.Start();
        var me = GameController.playerManager;
        Assert.True(BackendManager.IsBackendAvailable);
        Assert.True(Backend.instance.usingPrimaryDomain);
        Assert.Equal(me.localId, (string)ServerPlayer(game, me.playerId)["localId"]);
        // The device gives no genuine package signature: the session is marked modified.
        Assert.Equal(PlayerStateMarker.State.ModifiedSignature, PlayerStateMarker.ResolveState(me.player, null));
        GameController.instance.RenameFarm("  Sunny Acres ");
        Assert.True(game.RunUntil(() => (string)ServerPlayer(game, me.playerId)["name"] == "Sunny Acres", 300));
        // The account starts a session on another device: the server tells this one, which stops saving and says so.
        Assert.True(game.RunUntil(() => CloudMessagingClient.instance.IsSubscribed(me.playerId), 300));
        // The subscription is awaited first so the server's notice can reach this device. The same
        // id under another localId then leads to an alert and a disabled serializer.
        game.server.Store.StartSession(new JsonObject { ["id"] = me.playerId, ["localId"] = "other-device" });
        Assert.True(game.RunUntil(() => Panel.current is AlertDialog && !GameSerializer.instance.enabled, 300));
    }

    /// <summary>The Syranor panel's form of a tab (pressed first), filled and sent.</summary>
    static void Submit(string tab, string content, params string[] fields)
    {
        // Fields come as name and value pairs, so their count must be even. The tab is pressed
        // first, and its content must be active before any field is filled. SubmitButton is
        // pressed even when no fields are given.
        var panel = Panel.current.transform.Find("Wrapper");
        panel.Find("Header/Categories/" + tab).GetComponent<Button>().onClick.Invoke();
        Assert.True(panel.Find(content).gameObject.activeSelf);
        for (int i = 0; i < fields.Length; i += 2)
        {
            panel.Find(content + "/Form/" + fields[i]).GetComponentInChildren<InputField>().text = fields[i + 1];
        }
        panel.Find(content + "/Form/SubmitButton").GetComponent<Button>().onClick.Invoke();
    }

    [Fact]
    public void SyranorRegisterAndLoginLinkTheAccount()
    {
        using var game = LoadedGame.Start();
        var me = GameController.playerManager;
        me.WebPlayLogin();
        Assert.True(game.RunUntil(() => Panel.IsShowing<SyranorLoginPanel>(), 60));
        Submit("Register", "RegisterContent", "Username", "farmer", "Email", "farmer@example.org", "Password", "secret");
        Assert.True(game.RunUntil(() => me.IsLoggedInToWebPlay() && !Panel.IsShowing<SyranorLoginPanel>(), 300));
        me.WebPlayLogout();
        // Reopened on the login form: its tab is the current one, so the register tab opens its form.
        me.WebPlayLogin();
        Assert.True(game.RunUntil(() => Panel.IsShowing<SyranorLoginPanel>(), 60));
        Submit("Register", "RegisterContent");
        // A wrong password leaves the player logged out, and the form's ErrorStatus text is
        // awaited until it is not empty.
        Submit("Login", "LoginContent", "Username", "farmer", "Password", "wrong");
        var error = Panel.current.transform.Find("Wrapper/LoginContent/Form/ErrorStatus").GetComponent<Text>();
        Assert.True(game.RunUntil(() => !string.IsNullOrEmpty(error.text), 300));
        Assert.False(me.IsLoggedInToWebPlay());
        Submit("Login", "LoginContent", "Username", "farmer@example.org", "Password", "secret");
        Assert.True(game.RunUntil(() => !Panel.IsShowing<SyranorLoginPanel>(), 300));
        Assert.True(game.RunUntil(() => (string)ServerPlayer(game, me.playerId)["webPlayId"] == me.webPlayId, 600));
        // A password of the characters a query gives meaning to reaches the server whole: the account is made.
        me.WebPlayLogout();
        me.WebPlayLogin();
        Assert.True(game.RunUntil(() => Panel.IsShowing<SyranorLoginPanel>(), 60));
        Submit("Register", "RegisterContent", "Username", "grower", "Email", "grower@example.org", "Password", "a#b&c=d");
        Assert.True(game.RunUntil(() => me.IsLoggedInToWebPlay() && !Panel.IsShowing<SyranorLoginPanel>(), 300));
    }

    [Fact]
    public void FollowSendFriendRequestAndUnfollow()
    {
        using var game = LoadedGame.Start();
        var social = GameController.socialListsManager;
        string me = GameController.playerManager.playerId, id = AddPlayer(game, "Neighbour");
        // other starts as a random player. The wait below passes only after the tag lookup's
        // callback replaces it with the neighbour's record and following it is allowed.
        var other = GameController.playerManager.CreateRandomPlayer();
        social.FindPlayerByTag(PlayerManager.PlayerIdToTag(id), p => other = p);
        Assert.True(game.RunUntil(() => other.id == id && social.CanFollow(other), 300));
        social.Follow(other);
        bool? sent = null;
        social.SendFriendRequest(other, ok => sent = ok);
        Assert.True(game.RunUntil(() => social.IsFollowing(other) && sent == true, 300));
        Assert.True(social.GetRelationship(other, PlayerRelationship.TYPE_FRIEND).IsSent());
        // Removing the follower relationship ends the following but keeps the friend request, so
        // the server holds exactly one relationship of this player, of the friend type.
        social.RemoveRelationship(social.GetRelationship(other, PlayerRelationship.TYPE_FOLLOWER));
        Assert.True(game.RunUntil(() => !social.IsFollowing(other), 300));
        var left = Assert.Single(game.server.Store.GetRelationships(me, null));
        Assert.Equal(PlayerRelationship.TYPE_FRIEND, (int)left["type"]);
    }

    [Fact]
    public void PushedFriendRequestIsShownAndAccepted()
    {
        using var game = LoadedGame.Start();
        var social = GameController.socialListsManager;
        string me = GameController.playerManager.playerId, id = AddPlayer(game, "Neighbour");
        Assert.True(game.RunUntil(() => CloudMessagingClient.instance.IsSubscribed(me), 300));
        // The server publishes the request on the player's topic; messaging hands it to the game.
        game.server.Store.AddRelationship(id, me, PlayerRelationship.TYPE_FRIEND);
        // The pushed request is awaited as an incoming friend request count of 1. Waiting for the
        // subscription first makes sure the push has a listener.
        Assert.True(game.RunUntil(() => social.newIncomingFriendRequestCount == 1, 300));
        // The request's row on the friends tab; closing the tab marks it seen, the badge goes.
        UIController.instance.ShowManageSocialPanel(null);
        Assert.True(game.RunUntil(() => Panel.IsShowing<ManageSocialPanel>(), 60));
        var tabs = Panel.current.transform.Find("Header/Categories");
        tabs.Find("Friends").GetComponent<Button>().onClick.Invoke();
        // Finds the request's row by the related player's id on its tagObject, or returns null
        // while no such row shows. It runs anew after every tab switch.
        Func<ListItem> row = () => Panel.current.GetComponentsInChildren<ListItem>().FirstOrDefault(r => (r.tagObject as PlayerRelationship)?.relatedPlayer.id == id);
        Assert.True(game.RunUntil(() => row() != null, 300));
        tabs.Find("Following").GetComponent<Button>().onClick.Invoke();
        Assert.Equal(0, social.newIncomingFriendRequestCount);
        tabs.Find("Friends").GetComponent<Button>().onClick.Invoke();
        Assert.True(game.RunUntil(() => row() != null, 300));
        // Accepting asks a second tap.
        var accept = row().transform.Find("AcceptButton").GetComponent<Button>();
        accept.onClick.Invoke();
        accept.onClick.Invoke();
        Assert.True(game.RunUntil(() => social.friendsAcceptedCount == 1, 300));
        // The acceptance is awaited in the game's own count, then read on the server from the
        // neighbour's first relationship.
        Assert.Equal(PlayerRelationship.STATUS_ACCEPTED, (int)game.server.Store.GetRelationships(id, null)[0]["status"]);
    }

    [Fact]
    public void FarmIsMirroredVisitedLikedBoughtFromAndLeft()
    {
        using var game = LoadedGame.Start();
        var store = game.server.Store;
        string me = GameController.playerManager.playerId, id = AddPlayer(game, "Neighbour");
        // A building event makes the game save its map to the server, and the map's presence is
        // awaited before it is copied.
        Events.Trigger(GameEvent.Type.BUILDING_FINISHED);
        Assert.True(game.RunUntil(() => store.GetBlob(me) != null, 300));
        // The neighbour's farm: this map under the neighbour's id.
        store.PutBlob(id, Encoding.Latin1.GetBytes(Encoding.Latin1.GetString(store.GetBlob(me)).Replace(me, id)));
        // The neighbour's first box offers 2 wheat for 5 coins, the numbers checked after the
        // visit.
        store.Sell(new JsonObject { ["seller"] = new JsonObject { ["id"] = id }, ["item"] = new JsonObject { ["boxIndex"] = 0, ["type"] = "Wheat", ["quantity"] = 2, ["price"] = 5 } });
        var other = GameController.playerManager.CreateRandomPlayer();
        other.id = id;
        GameController.instance.LoadOtherFarm(other);
        Assert.True(game.RunUntil(() => GameController.playerManager.currentPlayer.id == id && GameHost.isLoaded && GameController.foreignRoadsideShop.GetBoxes().Count > 0, 3000));
        // The HUD's invite button: the visited player is followed and invited from the dialog.
        Assert.True(UIController.hud.inviteButton.gameObject.activeInHierarchy);
        UIController.hud.inviteButton.onClick.Invoke();
        Assert.True(game.RunUntil(() => Panel.current is Dialog, 60));
        var invite = Panel.current.GetComponentInChildren<InvitePlayerView>().transform;
        invite.Find("FollowButton").GetComponent<Button>().onClick.Invoke();
        invite.Find("FriendButton").GetComponent<Button>().onClick.Invoke();
        Assert.True(game.RunUntil(() => store.GetRelationships(me, null).Count == 2, 300));
        Panel.current.Dismiss();
        UIController.instance.OnLikeClick();
        GameController.instance.ReportCurrentPlayer();
        Assert.True(game.RunUntil(() => Panel.current is AlertDialog, 60));
        Panel.current.transform.Find("PositiveButton").GetComponent<Button>().onClick.Invoke();
        // After the like, the neighbour can't be liked again. The report is confirmed in the alert
        // and checked on the server later.
        Assert.False(GameController.likesController.CanLike(GameController.playerManager.currentPlayer));
        // The stall panel's buy: the price is paid, the goods taken, then the shop buys.
        int coins = GameController.store.coins, wheat = Storage.GetCount(typeof(Wheat));
        var box = GameController.foreignRoadsideShop.GetBoxes()[0];
        // The price is spent and the goods collected before Buy, in that order. The sale counts as
        // done once the item is sold and the neighbour's record has one like.
        Assert.True(box.item.GetPrice().Spend() && box.item.GetProductToSell().Collect());
        GameController.foreignRoadsideShop.Buy(box.item);
        Assert.True(game.RunUntil(() => box.item.isSold && (long)ServerPlayer(game, id)["likes"] == 1, 300));
        Assert.Equal(id, (string)Assert.Single(store.Reports)["player"]["id"]);
        GameController.instance.LeaveForeignFarm();
        Assert.True(game.RunUntil(() => GameController.playerManager.IsCurrentPlayerMe() && GameHost.isLoaded, 3000));
        Assert.Equal(coins - 5, GameController.store.coins);
        Assert.Equal(wheat + 2, Storage.GetCount(typeof(Wheat)));
        // Back home, more wheat is saved; the next start has it, not the storage of the visit.
        new ProductCount(typeof(Wheat), 1).Collect();
        game.QuitSaved();
        // The first host is disposed before a second host opens the same data path.
        game.Dispose();
        using var again = new GameHost(game.dataPath);
        again.Start();
        Assert.True(again.RunUntilLoaded(3000));
        // Expected wheat is the home wheat plus the 2 bought and the 1 collected after leaving:
        // for example, 4 before the visit gives 7.
        Assert.Equal(wheat + 3, Storage.GetCount(typeof(Wheat)));
    }

    [Fact]
    public void OwnStallSellsListsAndCancels()
    {
        using var game = LoadedGame.Start();
        var shop = GameController.roadsideShop;
        string me = GameController.playerManager.playerId;
        new ProductCount(typeof(Wheat), 3).Collect();
        GameController.store.gems += MyRoadsideShop.CANCEL_PRICE;
        var item = new RoadShopItem(new ProductCount(typeof(Wheat), 3), 12, true) { boxIndex = 1 };
        shop.Sell(item);
        // The item's id is empty until the server accepts the sale, so a non-empty id marks it
        // listed.
        Assert.True(game.RunUntil(() => item.id != "", 300));
        // A count of 0 follows only if storage held no wheat before the 3 collected above.
        Assert.Equal(0, Storage.GetCount(typeof(Wheat)));
        Assert.Equal(12, (int)Assert.Single(game.server.Store.ListSales(new JsonObject { ["id"] = me }))["price"]);
        // Cancelling box 1 returns the 3 wheat and removes the sale from the server.
        Assert.True(shop.CancelSale(shop.GetBoxes()[1].item));
        Assert.True(game.RunUntil(() => game.server.Store.ListSales(new JsonObject { ["id"] = me }).Count == 0, 300));
        Assert.Equal(3, Storage.GetCount(typeof(Wheat)));
        // Put up again and bought by a neighbour: the stall loaded again shows it sold, its row pays once and takes it off the server.
        shop.Sell(item = new RoadShopItem(new ProductCount(typeof(Wheat), 3), 12, true) { boxIndex = 1 });
        Assert.True(game.RunUntil(() => item.id != "", 300));
        // The neighbour's purchase is made on the server directly. OnReloadState then fetches the
        // stall, and box 1 is awaited until its item is marked sold.
        Assert.True(game.server.Store.Buy(new JsonObject { ["seller"] = new JsonObject { ["id"] = me }, ["buyer"] = new JsonObject { ["id"] = AddPlayer(game, "Buyer") }, ["item"] = new JsonObject { ["id"] = item.id } }));
        shop.OnReloadState();
        Assert.True(game.RunUntil(() => shop.GetBoxes().Count > 1 && shop.GetBoxes()[1].item?.isSold == true, 300));
        int coins = GameController.store.coins;
        UIController.instance.ShowRoadsideShopPanel(shop);
        Assert.True(game.RunUntil(() => Panel.IsShowing<RoadsideShopPanel>(), 10));
        Array.Find(Panel.current.GetComponentsInChildren<ListItem>(), row => row.tagObject == shop.GetBoxes()[1]).OnClick(null);
        // A click on the sold row pays the price of 12 at once and removes the sale from the
        // server.
        Assert.Equal(coins + 12, GameController.store.coins);
        Assert.True(game.RunUntil(() => game.server.Store.ListSales(new JsonObject { ["id"] = me }).Count == 0, 300));
    }

    [Fact]
    public void LeaderboardsRankScoresAndReceivedLikes()
    {
        using var game = LoadedGame.Start();
        var players = GameController.playerManager;
        string me = players.playerId, id = AddPlayer(game, "Neighbour");
        // 1 << 40 is 1,099,511,627,776, far above the score this player reaches, so the neighbour
        // ranks first.
        game.server.Store.UpdatePlayer(new JsonObject { ["id"] = id, ["score"] = 1L << 40 }, null);
        GameController.farmLevelController.AddExperience(30);
        players.UpdatePlayer();
        long xp = GameController.farmLevelController.totalExperience;
        // The server score is compared with the total experience as text, which avoids a mismatch
        // between the numeric types of the JSON value.
        Assert.True(game.RunUntil(() => ServerPlayer(game, me)["score"]?.ToString() == xp.ToString(), 300));
        List<string> top = null;
        Backend.instance.GetGlobalLeaderboard(list => top = list.ConvertAll(p => p.id));
        Assert.True(game.RunUntil(() => top != null, 300));
        Assert.Equal(new[] { id, me }, top);
        bool scored = false;
        Backend.instance.UpdateMyScore(new ScoreUpdate { boardId = "cup", score = 40 }, ok => scored = ok);
        Assert.True(game.RunUntil(() => scored, 300));
        int rank = 0;
        // After a score of 40 is sent on the cup board, GetRank for that board is awaited until it
        // reports 2.
        Backend.instance.GetRank("cup", 30, r => rank = r);
        Assert.True(game.RunUntil(() => rank == 2, 300));
        game.server.Store.Like(me);
        Assert.True(game.RunUntil(() => GameController.likesController.likesToClaim == 1, 300));
    }

    [Fact]
    public void ServerTimeSetsTheTrustedClock()
    {
        using var game = LoadedGame.Start();
        var clock = GameController.unbiasedTime;
        game.server.ClockOffset = TimeSpan.FromMinutes(-10);
        bool synced = false;
        clock.SyncWitNetwork(() => synced = true);
        Assert.True(game.RunUntil(() => synced, 300));
        // After the sync, the trusted clock lags real time by 10 minutes. Its offset is 600
        // seconds give or take 2, and its UtcNow lies within 3 seconds of the device's time minus
        // 10 minutes.
        Assert.InRange(clock.timeOffset, 598, 602);
        Assert.InRange((DateTime.UtcNow.AddMinutes(-10) - clock.UtcNow).TotalSeconds, -3, 3);
    }
}
