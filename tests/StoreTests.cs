using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>The currency store sells chests and coins for gems; a real-money purchase ends refused (billing unpaid, receipt refused).</summary>
public class StoreTests
{
    [Fact]
    public void OfferTypeIsReadFromTheId()
    {
        Assert.Equal(OfferType.ToolsPack, IAPDefinitions.GetOfferType("tools_pack"));
        Assert.Equal(OfferType.FishingPack, IAPDefinitions.GetOfferType("fishing_pack_promo"));
        Assert.Equal(OfferType.GemsPack, IAPDefinitions.GetOfferType(IAPDefinitions.iapGemsPack2));
    }

    [Fact]
    public void CoinsBoughtWithGemsAndRefusedPurchaseGivesNothing()
    {
        using (var game = LoadedGame.Start())
        {
            StoreInventory store = GameController.store;
            store.gems += 100;
            int coins = store.coins, gems = store.gems - 30 - 10;
            int chests = GameController.home.chestSpawner.chests.Count;
            UIController.instance.ShowCurrencyShopPanel(CurrencyShopPanel.TAB_COINS_CHESTS, true);
            game.RunFrames(5);
            var shop = UnityEngine.Object.FindObjectOfType<CurrencyShopPanel>();
            // A silver chest (30 gems), confirmed on its content view.
            shop.contentView.transform.Find("Item0").GetComponent<Button>().onClick.Invoke();
            game.RunFrames(5);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<TreasureChestContentView>());
            UnityEngine.Object.FindObjectOfType<AlertDialog>().transform.Find("PositiveButton").GetComponent<Button>().onClick.Invoke();
            game.RunFrames(5);
            Assert.Equal(chests + 1, GameController.home.chestSpawner.chests.Count);
            // A coins pack (10 gems for 1000 coins).
            UIController.instance.ShowCurrencyShopPanel(CurrencyShopPanel.TAB_COINS_CHESTS, true);
            game.RunFrames(5);
            shop.contentView.transform.Find("Item1").GetComponent<Button>().onClick.Invoke();
            game.RunFrames(60);
            Assert.Equal(gems, store.gems);
            Assert.Equal(coins + 1000, store.coins);

            // The store takes the test's purchase, but the receipt validator refuses it.
            UnityPurchasing.TestSetPurchased(IAPDefinitions.iapGemsPack1);
            string result = "none";
            store.purchaseCallback += id => result = id;
            shop.BuyItem(store.GetItem(IAPDefinitions.iapGemsPack1));
            game.RunFrames(5);
            Assert.Null(result);
            Assert.Null(store.pendingPurchase);
            Assert.Equal(gems, store.gems);
            Assert.True(Panel.IsShowing<AlertDialog>());
        }
    }
}

/// <summary>The time-limited offer opens from its HUD button; a refused purchase leaves the offer running. The promo guy runs the week's promotion.</summary>
public class OffersTests
{
    [Fact]
    public void OfferPanelOpensAndRefusedPurchaseKeepsOffer()
    {
        using (var game = LoadedGame.Start())
        {
            // Offers start at level 1: the farm reaches it.
            GameController.farmLevel = 1;
            Events.Trigger(GameEvent.Type.FARM_LEVEL, 1);
            Assert.True(game.RunUntil(() => GameController.timeLimitedOffersManager.activeDiscount != null, 100));
            IAPDiscount offer = GameController.timeLimitedOffersManager.activeDiscount;
            // Opened, closed and opened again from the HUD button.
            for (int i = 0; i < 2; i++)
            {
                UIController.hud.timeLimitedOfferButton.onClick.Invoke();
                Assert.True(game.RunUntil(() => Panel.IsShowing<SpecialOfferPanel>(), 10));
                if (i == 0)
                {
                    Panel.current.transform.Find("CloseButton").GetComponent<Button>().onClick.Invoke();
                    game.RunFrames(5);
                    Assert.False(Panel.IsShowing<SpecialOfferPanel>());
                }
            }
            var panel = UnityEngine.Object.FindObjectOfType<SpecialOfferPanel>();
            Assert.True(offer.shown);
            Assert.Equal(offer.item.priceLocalized, panel.transform.Find("Wrapper/Items/BuyButton/Text").GetComponent<Text>().text);
            // The struck-out old price, the items' worth in gems (gems and coins counted), is above the price.
            Assert.Equal(offer.item.realValuePriceLocalized, panel.transform.Find("Wrapper/Items/OldPrice/Text").GetComponent<Text>().text);
            Assert.True(offer.item.realValuePrice > offer.item.price);

            // Billing leaves it unpaid: the panel closes on the refusal's alert.
            panel.transform.Find("Wrapper/Items/BuyButton").GetComponent<Button>().onClick.Invoke();
            game.RunFrames(5);
            Assert.False(Panel.IsShowing<SpecialOfferPanel>());
            Assert.True(Panel.IsShowing<AlertDialog>());
            Assert.Same(offer, GameController.timeLimitedOffersManager.activeDiscount);

            // A promo copy of the offer is titled as the offer.
            Assert.NotEmpty(offer.GetTitle());
            Assert.Equal(offer.GetTitle(), new IAPDiscount(offer.item.MakePromo(offer.item.iapId), offer.startTime, 1).GetTitle());

            // The week's promotion runs: chests from Monday, decorations from Thursday.
            PromoGuyEvent promo = GameController.promoGuyStand.eventController.activePromo;
            Assert.True(promo.isOngoing);
            ProductCount price = promo.GetOriginalPrice(promo.items[0]);
            Assert.Equal(Mathf.RoundToInt(price.count * (1 - promo.discount / 100f)), promo.GetDiscountedPrice(price).count);
        }
    }
}

/// <summary>A global bonus published by the server is announced, and the events panel shows it.</summary>
public class GlobalEventsTests
{
    [Fact]
    public void PublishedBonusIsAnnouncedAndShown()
    {
        using (var game = new GameHost(Engine.NewDataPath()))
        {
            string from = Utils.FormatDate(DateTime.UtcNow.AddDays(-1)), to = Utils.FormatDate(DateTime.UtcNow.AddDays(2));
            game.server.Store.AddGlobalEvent("{\"eventType\":\"GlobalBonus\",\"startDate\":\"" + from + "\",\"endDate\":\"" + to + "\",\"bonusType\":\"Tractor:Coins\",\"bonus\":1}");
            game.Start();
            Assert.True(game.RunUntilLoaded(3000));
            GlobalEventController events = GameController.eventsBoard.eventController;
            Assert.True(game.RunUntil(() => UnityEngine.Object.FindObjectOfType<GlobalEventStartedView>() != null, 300));

            UIController.instance.ShowEventsPanel(events);
            game.RunFrames(5);
            var view = UnityEngine.Object.FindObjectOfType<GlobalBonusInfoView>();
            Assert.Equal("x2", view.transform.Find("ActiveInfo/BonusInfo/Text").GetComponent<Text>().text);
            Assert.True(view.transform.Find("ActiveInfo/TractorOrder").gameObject.activeSelf);
            Assert.True(view.transform.Find("ActiveInfo/TractorOrder/Order/Coins/Text").GetComponent<CheckableText>().isChecked);
            Assert.True(events.currentEvent.shown);
        }
    }
}

/// <summary>An offer is scored by the farm's needs: coins score when the farm lacks coins for what it can build, and nothing when it has plenty.</summary>
public class OfferNeedsTests
{
    [Fact]
    public void CoinsOfferScoresByTheFarmsNeed()
    {
        using (var game = LoadedGame.Start())
        {
            var analyzer = new IAPDemandAnalyzer();
            var offer = new VirtualItem("coins_pack", "coins_pack", new ProductCount(typeof(Coins), 15000));
            GameController.store.coins = 0;
            analyzer.Recalculate();
            Assert.True(analyzer.GetDemandScore(offer) > 0);
            GameController.store.coins = int.MaxValue;
            analyzer.Recalculate();
            Assert.Equal(0, analyzer.GetDemandScore(offer));
        }
    }
}
