// The start: prefab stand-ins of the store, offers, events, settings and reload jobs (least object graph the scripts look up, real components).
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class PrefabStandIns
{
    /// <summary>
    /// Registers the prefabs of the loader, currency and chest shop, special offers, global events,
    /// stats, home, collectibles and settings panels. Each builder adds its children with Part,
    /// then usually adds the panel's component last.
    /// </summary>
    static partial void RegisterStore()
    {
        // The loader a state reload shows (GameController.CreateLoader).
        Prefab("Prefabs/LoaderCanvas", p =>
        {
            // The hints line carries both a Text and an Animator on one object.
            Part(p, "Loader/Footer/Bottom/HintsText", typeof(Text), typeof(Animator));
            Part(p, "Loader/Footer/Bottom/ProgressBar", typeof(ProgressBar));
            Part(p, "Loader/Image");
            Part(p, "Loader/Logo/Default");
            // The Loader component goes on the Loader object once its footer, image and logo
            // children exist.
            Part(p, "Loader", typeof(Loader));
        }, typeof(RectTransform), typeof(Canvas));

        // Panels carry their component: a pooled panel is reused inactive, where an added component would not wake.
        Prefab(Prefabs.UI_ALERT_DIALOG, null, typeof(RectTransform), typeof(AlertDialog));
        // Only the loading text is built; the currency shop panel is added after it.
        Prefab(Prefabs.UI_CURRENCY_PANEL, p =>
        {
            Part(p, "Wrapper/Wrapper/Loading/Text", typeof(Text));
            p.AddComponent<CurrencyShopPanel>();
        }, typeof(RectTransform));
        // Six shop buttons: chests and coin packs bought with gems.
        Prefab(Prefabs.UI_IAPS_ADDITIONAL_VIEW, p =>
        {
            // Six items, Item0 to Item5, each a Button with an Amount text and a Price/Text.
            for (int i = 0; i < 6; i++)
            {
                Part(p, "Item" + i, typeof(Button));
                Part(p, "Item" + i + "/Amount", typeof(Text));
                Part(p, "Item" + i + "/Price/Text", typeof(Text));
            }
            // The view is added after all six buttons.
            p.AddComponent<AdditionalShopView>();
        }, typeof(RectTransform));

        // A chest's content, shown before buying it: product slots, card counts.
        Prefab("Prefabs/UI/IAP/TreasureChestView", p =>
        {
            Part(p, "ChestImage", typeof(Image));
            // Four product slots, Item0 to Item3 under Panel/Wrapper. Each is an Image with a
            // ListItem and a Count text.
            for (int i = 0; i < 4; i++)
            {
                Part(p, "Panel/Wrapper/Item" + i, typeof(Image), typeof(ListItem));
                Part(p, "Panel/Wrapper/Item" + i + "/Count", typeof(Text));
            }
            Part(p, "CardsPanel/MaxLabel", typeof(Text));
            Part(p, "CardsPanel/CardsCountLabel", typeof(Text));
            Part(p, "CardsPanel/RandomCardsLabel", typeof(Text));
            // Added after the chest image, slots and the three card labels.
            p.AddComponent<TreasureChestContentView>();
        }, typeof(RectTransform));

        // The time-limited offer: the promo visitor, the price and one view per pack layout.
        Prefab(Prefabs.UI_SPECIAL_OFFER_PANEL, p =>
        {
            // The description text also carries a TextSpeechAnimator.
            Part(p, "Wrapper/Description", typeof(Text), typeof(TextSpeechAnimator));
            // A bare Loading object with no component.
            Part(p, "Wrapper/Loading");
            Part(p, "Wrapper/SaleBadge/Text", typeof(Text));
            Part(p, "Wrapper/Items/Counter/Counter/Text", typeof(Text));
            Part(p, "Wrapper/Items/OldPrice/Text", typeof(Text));
            Part(p, "Wrapper/Items/BuyButton/Text", typeof(Text));
            Part(p, "Wrapper/Items/BuyButton", typeof(Button), typeof(ButtonTransitionAnimator));
            // One Animator child per promo visitor, five in all, under
            // VisitorWrapper/VisitorModel.
            foreach (string visitor in new[] { "Businessman", "Mayor", "Hipster", "PetPatron", "Farmer" })
            {
                Part(p, "Wrapper/VisitorWrapper/VisitorModel/" + visitor, typeof(Animator));
            }
            // The shared prefix of every pack path.
            string items = "Wrapper/Items/";
            // Every pack gets the same children, whichever layout it is. For each of the five
            // packs there are 9 slots with an Image and a Text each (18 parts), then 6 more. That
            // makes 24 per pack and 120 in all.
            foreach (string pack in new[] { "ToolsPack", "ChestCurrencyPack", "ChestPack", "ChestCurrencyToolsPack", "ChestCurrencyDecorationsPack" })
            {
                // A slot path looks like "Wrapper/Items/ChestPack/Tools/2/Image".
                foreach (string slot in new[] { "Coins", "Gems", "Tools/0", "Tools/1", "Tools/2", "Tools/3", "CurrencyTools/0", "OtherTools/0", "Decorations/0" })
                {
                    Part(p, items + pack + "/" + slot + "/Image", typeof(Image));
                    Part(p, items + pack + "/" + slot + "/Text", typeof(Text));
                }
                Part(p, items + pack + "/TreasureChest/Image", typeof(Image));
                Part(p, items + pack + "/TreasureChest/Count", typeof(Text));
                Part(p, items + pack + "/Cards/RandomCardsLabel", typeof(Text));
                // Silver, gold and purple chest counts, one Text each per pack.
                foreach (string chest in new[] { "TreasureChestSilver", "TreasureChestGold", "TreasureChestPurple" })
                {
                    Part(p, items + pack + "/" + chest + "/Count", typeof(Text));
                }
            }
            // Each pack object gets its own view after all its children exist. The five view types
            // follow the five pack names.
            Part(p, items + "ToolsPack", typeof(ToolsPackView));
            Part(p, items + "ChestCurrencyPack", typeof(ChestCurrencyPackView));
            Part(p, items + "ChestPack", typeof(ChestPackView));
            Part(p, items + "ChestCurrencyToolsPack", typeof(ChestCurrencyToolsPackView));
            Part(p, items + "ChestCurrencyDecorationsPack", typeof(ChestCurrencyDecorationsPackView));
            // The panel goes on the root last, after the packs and their views.
            p.AddComponent<SpecialOfferPanel>();
        }, typeof(RectTransform));

        // Views of the store's offers: the promo bargains, a special pack's items, the IAP sale shown in an alert dialog.
        Prefab(Prefabs.UI_IAPS_SPECIAL_OFFER_VIEW, p =>
        {
            // Two promo buttons, coins and tools, each with an amount, an image text and a price
            // text.
            foreach (string promo in new[] { "CoinsPromoButton", "ToolsPromoButton" })
            {
                Part(p, promo + "/Amount", typeof(Text));
                Part(p, promo + "/Image/Text", typeof(Text));
                Part(p, promo + "/Price/Text", typeof(Text));
                // The Button goes on the promo object after its three children.
                Part(p, promo, typeof(Button));
            }
        }, typeof(RectTransform), typeof(SpecialOfferView));
        Prefab(Prefabs.UI_IAPS_SPECIAL_PACK_VIEW, p =>
        {
            // Four items, each an Image with a Count text.
            for (int i = 0; i < 4; i++)
            {
                Part(p, "Items/Item" + i, typeof(Image));
                Part(p, "Items/Item" + i + "/Count", typeof(Text));
            }
        }, typeof(RectTransform), typeof(SpecialPackItemsView));
        Prefab(Prefabs.UI_IAP_SALE_VIEW, p =>
        {
            // Four Text parts on the sale view: label, text, badge text and time left.
            foreach (string text in new[] { "Label", "Text", "Badge/Text", "TimeLeft" })
            {
                Part(p, text, typeof(Text));
            }
        }, typeof(RectTransform), typeof(IAPSaleView));

        // Global events: the started notice, the events panel with the bonus view or the no-event view.
        Prefab(Prefabs.UI_GLOBAL_EVENT_STARTED_VIEW, p =>
        {
            // The started notice: event name, image and label, with the view added last.
            Part(p, "EventName", typeof(Text));
            Part(p, "EventImage", typeof(Image));
            Part(p, "Label", typeof(Text));
            p.AddComponent<GlobalEventStartedView>();
        }, typeof(RectTransform));
        // Only an empty Wrapper/Content is built under the bonus panel.
        Prefab(Prefabs.UI_GLOBAL_BONUS_PANEL, p => Part(p, "Wrapper/Content"), typeof(RectTransform), typeof(GlobalBonusPanel));
        // The no-event view: a text and an image.
        Prefab(Prefabs.UI_NO_EVENT_VIEW, p =>
        {
            Part(p, "Text", typeof(Text));
            Part(p, "Image", typeof(Image));
            p.AddComponent<NoEventView>();
        }, typeof(RectTransform));
        // The bonus view's intro, active event and next event texts and timers.
        Prefab(Prefabs.UI_GLOBAL_BONUS_VIEW, p =>
        {
            // Seven plain Texts, all on separate paths.
            foreach (string text in new[] { "Intro/Description/Text", "Intro/Description/Title", "ActiveInfo/TimeLeft", "ActiveInfo/Timer", "ActiveInfo/BonusInfo/Text", "NextEventInfo/TimeLeft", "NextEventInfo/Timer" })
            {
                Part(p, text, typeof(Text));
            }
            Part(p, "ActiveInfo/Image", typeof(Image));
            Part(p, "ActiveInfo/BonusInfo/Image", typeof(Image));
            // The truck and tractor orders each get coins and experience texts. These are
            // CheckableText, not Text.
            foreach (string order in new[] { "TruckOrder", "TractorOrder" })
            {
                Part(p, "ActiveInfo/" + order + "/Order/Coins/Text", typeof(CheckableText));
                Part(p, "ActiveInfo/" + order + "/Order/Experience/Text", typeof(CheckableText));
            }
            // Added after both orders and every text and image.
            p.AddComponent<GlobalBonusInfoView>();
        }, typeof(RectTransform));

        // The farm's statistics, shown from the HUD's farm info button.
        Prefab(Prefabs.UI_STATS_VIEW, p => Part(p, "Text", typeof(Text)), typeof(RectTransform), typeof(GameStatsView));

        // Settings: the home panel's last tab, with the general, notifications, languages, credits and guide panels.
        Prefab(Prefabs.UI_HOME_PANEL, p =>
        {
            // The home panel's four tabs. Settings is created last, at index 3.
            foreach (string tab in new[] { "Decorations", "Collectibles", "Achievements", "Settings" })
            {
                Part(p, "Header/Tabs/" + tab, typeof(CheckableButton));
            }
            // The group is added once the four tabs exist.
            Part(p, "Header/Tabs", typeof(TabGroup));
        }, typeof(RectTransform), typeof(HomePanel));
        // The home panel's collectibles tab: one card row per collectible of the category tab.
        Prefab(Prefabs.UI_COLLECTIBLES_PANEL, p =>
        {
            // Four collectible categories as BadgedButtons, then the group and an unlocked count.
            foreach (string tab in new[] { "Buildings", "Glasses", "Hats", "Toys" })
            {
                Part(p, "Header/Categories/" + tab, typeof(BadgedButton));
            }
            Part(p, "Header/Categories", typeof(TabGroup));
            Part(p, "Header/UnlockedCount", typeof(Text));
        }, typeof(RectTransform), typeof(CollectiblesView));
        // A collectible card: a locked image, and an unlocked side with background, progress, card
        // image, name, level toggles and class label.
        Prefab(Prefabs.UI_COLLECTIBLE_LIST_ITEM, p =>
        {
            Part(p, "Locked", typeof(Image));
            Part(p, "Unlocked/Bg", typeof(Image));
            Part(p, "Unlocked/ProgressIndicator/ProgressBarFrame", typeof(Image));
            // ProgressBar and CollectibleItemIndicator share one object, as on the bonus item
            // card.
            Part(p, "Unlocked/ProgressIndicator", typeof(ProgressBar), typeof(CollectibleItemIndicator));
            Part(p, "Unlocked/Card/Image", typeof(Image));
            Part(p, "Unlocked/Card/Name", typeof(Text));
            Part(p, "Unlocked/Card/LevelPanel", typeof(ToggleBar));
            Part(p, "Unlocked/Class/Label", typeof(Text));
        }, typeof(RectTransform), typeof(Button), typeof(ClickableCollectibleListItem));
        // A Toggle root with a Label text.
        Prefab(Prefabs.UI_TOGGLE, p => Part(p, "Label", typeof(Text)), typeof(RectTransform), typeof(Toggle));
        // A language button with an image, a text and a wide text.
        Prefab(Prefabs.UI_LANGUAGE_BUTTON, p =>
        {
            Part(p, "Image", typeof(Image));
            Part(p, "Text", typeof(Text));
            Part(p, "WideText", typeof(Text));
            // Added after its three children.
            p.AddComponent<LanguageButton>();
        }, typeof(RectTransform));
        // Five settings tabs, created in this order: General, Notifications, Languages, Credits,
        // Guide.
        Prefab(Prefabs.UI_SETTINGS_VIEW, p =>
        {
            foreach (string tab in new[] { "General", "Notifications", "Languages", "Credits", "Guide" })
            {
                Part(p, "Header/Categories/" + tab, typeof(CheckableButton));
            }
            // The group is added after the five tabs.
            Part(p, "Header/Categories", typeof(TabGroup));
            Part(p, "Header/StateMarker/Image", typeof(Image));
            // The state marker's Image and PlayerStateMarker are added after its child image.
            Part(p, "Header/StateMarker", typeof(Image), typeof(PlayerStateMarker));
            // The shared prefix of the general panel's scrolled content.
            string general = "Content/GeneralSettingsPanel/ListView/Viewport/Content/";
            foreach (string label in new[] { "ConnectionsLabel", "SettingsLabel", "InfoLabel", "Info/PlayerIDText", "Info/GameVersion" })
            {
                Part(p, general + label, typeof(Text));
            }
            // The Connections grid is created before the connection buttons placed under it.
            Part(p, general + "Connections", typeof(GridLayoutGroup));
            // Five CheckableButtons: three connection buttons and the music and sound switches.
            // Each gets an Image and a Text.
            foreach (string button in new[] { "Connections/FacebookButton", "Connections/GameCenterButton", "Connections/SyranorButton", "Settings/MusicButton", "Settings/SoundButton" })
            {
                Part(p, general + button + "/Image", typeof(Image));
                Part(p, general + button + "/Text", typeof(Text));
                Part(p, general + button, typeof(CheckableButton));
            }
            // Five settings toggles, each a Toggle with a Label text under Settings.
            foreach (string toggle in new[] { "HUDToggle", "EcoToggle", "AnimalProductionCloudsToggle", "SnowParticlesToggle", "ConfirmGemsToggle" })
            {
                Part(p, general + "Settings/" + toggle + "/Label", typeof(Text));
                Part(p, general + "Settings/" + toggle, typeof(Toggle));
            }
            // Twelve Info buttons, each a Button with a Text. The social links sit one level
            // deeper, under Panel.
            foreach (string button in new[] { "RestorePurchases", "PrivacyPolicy", "TermsOfService", "Panel/Facebook", "Panel/Instagram", "Panel/Twitter", "Panel/Reddit", "Panel/Discord", "Panel/Contact", "CopyPlayerID", "RedeemButton", "RecoverButton" })
            {
                Part(p, general + "Info/" + button + "/Text", typeof(Text));
                Part(p, general + "Info/" + button, typeof(Button));
            }
            // GeneralSettingsPanel goes on the general panel object after its whole content is
            // built.
            Part(p, "Content/GeneralSettingsPanel", typeof(GeneralSettingsPanel));
            // A bare Notifications container with no component.
            Part(p, "Content/NotificationsPanel/ListView/Viewport/Content/Notifications");
            Part(p, "Content/NotificationsPanel/ListView/Viewport/Content/LabelBG/NotificationsLabel", typeof(Text));
            Part(p, "Content/NotificationsPanel", typeof(NotificationsPanel));
            // A bare Panel container for the languages list.
            Part(p, "Content/LanguagesPanel/ListView/Viewport/Content/Panel");
            Part(p, "Content/LanguagesPanel/ListView/Viewport/Content/LabelBG/LanguagesLabel", typeof(Text));
            Part(p, "Content/LanguagesPanel", typeof(LanguagesPanel));
            // Four credits labels, then the credits panel over them.
            foreach (string label in new[] { "CoreTeamLabel", "RestOfTeamLabel", "SpecialThanksLabel", "Other" })
            {
                Part(p, "Content/CreditsPanel/ListView/Viewport/Content/" + label, typeof(Text));
            }
            Part(p, "Content/CreditsPanel", typeof(CreditsPanel));
            Part(p, "Content/GuidePanel/ListView/Viewport/Content/LevelWinnerGuideLabel", typeof(Text));
            Part(p, "Content/GuidePanel/ListView/Viewport/Content/HelpLabel", typeof(Text));
            // Eleven guide buttons, each a Button with a Text, under the guide panel's content.
            foreach (string button in new[] { "BeginnerGuideButton", "AdvancedGuideButton", "TractorButton", "FishingButton", "TrainButton", "LoveButton", "VisitorsButton", "BuildingsButton", "GadgetsButton", "WellButton", "ToolsButton" })
            {
                Part(p, "Content/GuidePanel/ListView/Viewport/Content/" + button + "/Text", typeof(Text));
                Part(p, "Content/GuidePanel/ListView/Viewport/Content/" + button, typeof(Button));
            }
            Part(p, "Content/GuidePanel", typeof(GuidePanel));
            // These child names contain spaces and an apostrophe. Only the slash separates path
            // levels, so each name is one level.
            foreach (string button in new[] { "Terms of service", "Privacy policy", "Parent's guide", "Restore purchases", "Credits" })
            {
                Part(p, "Content/MoreSettingsPanel/" + button, typeof(Button));
            }
            // MoreSettingsPanel goes on its object after the five buttons.
            Part(p, "Content/MoreSettingsPanel", typeof(MoreSettingsPanel));
            // SettingsView goes on the root last, after every tab, panel and component below it.
            p.AddComponent<SettingsView>();
        }, typeof(RectTransform));
    }
}
