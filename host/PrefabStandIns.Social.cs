// The start: prefab stand-ins of the hints, social, roadside shop and fishing competition panels (least object graph the scripts look up, real components).
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class PrefabStandIns
{
    /// <summary>
    /// Registers the prefabs of the hints, social, leaderboards, account, roadside shop and fishing
    /// competition panels. Each Prefab call names a resource path, an optional builder, and the
    /// components the root carries. Each builder adds children with Part, whose slash path creates
    /// every level on the way, as the later Find calls on those paths show. A null builder gives a
    /// root with only its listed components.
    /// </summary>
    static partial void RegisterSocial()
    {
        // The pictures of the hints panels.
        foreach (string view in new[] { Prefabs.UI_HINTS_ANIMAL_FEED_INFO_VIEW, Prefabs.UI_HINTS_ANIMAL_GADGETS_INFO_VIEW, Prefabs.UI_HINTS_BUILDINGS_INFO_VIEW,
            Prefabs.UI_HINTS_FIELDS_INFO_VIEW, Prefabs.UI_HINTS_FIELDS_SOW_INFO_VIEW, Prefabs.UI_HINTS_FISHING_INFO_VIEW, Prefabs.UI_HINTS_FISHIN_RODS_INFO_VIEW,
            Prefabs.UI_HINTS_LOVE_INFO_VIEW, Prefabs.UI_HINTS_NET_FISHING_INFO_VIEW, Prefabs.UI_HINTS_RELATIONSHIP_BONUS_INFO_VIEW, Prefabs.UI_HINTS_TOOLS_INFO_VIEW,
            Prefabs.UI_HINTS_TRACTOR_INFO_VIEW, Prefabs.UI_HINTS_TRAIN_STATION_INFO_VIEW, Prefabs.UI_HINTS_WELL_INFO_VIEW })
        {
            // All fourteen hints views share one shape: a root with a RectTransform and a
            // HintsView and no children.
            Prefab(view, null, typeof(RectTransform), typeof(HintsView));
        }

        // Social: the friends list with its following/friends tabs, the manage and leaderboards buttons.
        Prefab(Prefabs.UI_SOCIAL_PANEL, p =>
        {
            // Both header buttons are BadgedButtons, so the panel can set badges on them the way
            // it does on its tabs.
            Part(p, "Wrapper/Content/Header/LeaderboardsButton", typeof(BadgedButton));
            Part(p, "Wrapper/Content/Header/ManageButton", typeof(BadgedButton));
            Part(p, "Wrapper/Content/Categories/Tabs/Following/Label", typeof(Text));
            Part(p, "Wrapper/Content/Categories/Tabs/Following", typeof(BadgedButton));
            Part(p, "Wrapper/Content/Categories/InactiveTabs/Friends/Label", typeof(Text));
            // The Friends tab is kept in a local because its BadgedButton is handed to the panel's
            // _friendsTab below. It sits under InactiveTabs, apart from the Following tab under
            // Tabs.
            GameObject friends = Part(p, "Wrapper/Content/Categories/InactiveTabs/Friends", typeof(BadgedButton));
            // The TabGroup is added after both tab paths exist under Categories.
            Part(p, "Wrapper/Content/Categories", typeof(TabGroup));
            Part(p, "Wrapper/Content/EmptyView/Text", typeof(Text));
            // A bare object with no component; the panel only needs its Transform as _loadingView.
            Part(p, "Wrapper/Content/Loading");
            // Added after every child, so any lookup the component makes when it is added finds
            // the whole tree.
            SocialPanel panel = p.AddComponent<SocialPanel>();
            // Serialized fills a named field on the panel. This one gets a component; the next two
            // get Transforms found by path, so each value must match the field's type.
            Serialized(panel, "_friendsTab", friends.GetComponent<BadgedButton>());
            Serialized(panel, "_emptyView", p.transform.Find("Wrapper/Content/EmptyView"));
            Serialized(panel, "_loadingView", p.transform.Find("Wrapper/Content/Loading"));
        }, typeof(RectTransform));
        Prefab(Prefabs.UI_SOCIAL_LIST_ITEM, p =>
        {
            // Same name, picture and farm level children as the friend and score rows, plus the
            // needs-help mark on the avatar.
            PlayerRow(p);
            Part(p, "Avatar/NeedsHelpNotification", typeof(Image));
        }, typeof(RectTransform), typeof(Button), typeof(ButtonTransitionAnimator), typeof(ListItem));

        // Managing friends: the search (invites), friends, following and Facebook tabs.
        Prefab(Prefabs.UI_MANAGE_SOCIAL_PANEL, p =>
        {
            // The order here is the order the tab objects are created under Categories: Invites,
            // Friends, Following, Facebook.
            string[] tabs = { "Invites", "Friends", "Following", "Facebook" };
            foreach (string tab in tabs)
            {
                Part(p, "Header/Categories/" + tab, typeof(BadgedButton));
            }
            // Added after the four tabs so the group sits above children that already exist.
            Part(p, "Header/Categories", typeof(TabGroup));
            ManageSocialPanel panel = p.AddComponent<ManageSocialPanel>();
            // Find returns null if the path is missing. If Friends or Facebook were dropped from
            // the tab list, GetComponent would throw a NullReferenceException while the prefab is
            // built.
            Serialized(panel, "_friendsButton", p.transform.Find("Header/Categories/Friends").GetComponent<BadgedButton>());
            Serialized(panel, "_facebookButton", p.transform.Find("Header/Categories/Facebook").GetComponent<BadgedButton>());
        }, typeof(RectTransform));
        // The search tab's content: a tag input with its button, the player's own tag, and share
        // and copy buttons.
        Prefab(Prefabs.UI_MANAGE_SOCIAL_INVITES_VIEW, p =>
        {
            // The button's Text is created before the button, so the Button's object already
            // exists as the Text's parent.
            Part(p, "Header/SearchButton/Text", typeof(Text));
            Part(p, "Header/SearchButton", typeof(Button));
            Part(p, "Header/Search/Tag", typeof(InputField));
            Part(p, "Header/PlayersTag", typeof(Text));
            Part(p, "Header/ShareTag", typeof(Button));
            Part(p, "Header/CopyTag", typeof(Button));
            // The view is added last, after its header children.
            p.AddComponent<InvitesView>();
        }, typeof(RectTransform));
        // RelationshipsList reads the view with GetComponent<RelationshipsView>. That means
        // IngameFriendsView, listed here, has to be a RelationshipsView and already be on the root
        // when the builder runs.
        Prefab(Prefabs.UI_MANAGE_SOCIAL_INGAME_FRIENDS_VIEW, RelationshipsList, typeof(RectTransform), typeof(IngameFriendsView));
        // The same builder is used for the following list, so FollowingView must also be a
        // RelationshipsView.
        Prefab(Prefabs.UI_MANAGE_SOCIAL_FOLLOWERS_VIEW, RelationshipsList, typeof(RectTransform), typeof(FollowingView));
        Prefab(Prefabs.UI_MANAGE_SOCIAL_FRIEND_ITEM, p =>
        {
            // A friend row is a player row plus a clock on the avatar and delete and accept
            // buttons.
            PlayerRow(p);
            Part(p, "Avatar/Clock", typeof(Image));
            Part(p, "DeleteButton", typeof(Button), typeof(ButtonTransitionAnimator));
            Part(p, "AcceptButton", typeof(Button), typeof(ButtonTransitionAnimator));
        }, typeof(RectTransform), typeof(Button), typeof(ButtonTransitionAnimator), typeof(ListItem));
        // Following and inviting a visited farm's player, in a dialog.
        Prefab(Prefabs.UI_INVITE_PLAYER_VIEW, p =>
        {
            // Labels for the follow and friend states; each state's button is a CheckableButton
            // with its own Text.
            Part(p, "FollowLabel", typeof(Text));
            Part(p, "FriendLabel", typeof(Text));
            Part(p, "FollowButton/Text", typeof(Text));
            Part(p, "FollowButton", typeof(CheckableButton));
            Part(p, "FriendButton/Text", typeof(Text));
            Part(p, "FriendButton", typeof(CheckableButton));
            // Added after both buttons and labels.
            p.AddComponent<InvitePlayerView>();
        }, typeof(RectTransform));
        // Two Facebook buttons with their texts, and gem and icon images for the login offer.
        Prefab(Prefabs.UI_FACEBOOK_LOGIN_VIEW, p =>
        {
            Part(p, "FacebookButton/Text", typeof(Text));
            Part(p, "FacebookButton", typeof(Button));
            Part(p, "FacebookButtonBlue/Text", typeof(Text));
            Part(p, "FacebookButtonBlue", typeof(Button));
            Part(p, "Gems", typeof(Image));
            Part(p, "FBIcon", typeof(Image));
            Part(p, "Description/Text", typeof(Text));
            Part(p, "Disclaimer", typeof(Text));
            // The view is added last, like the other panels here.
            p.AddComponent<FacebookLoginView>();
        }, typeof(RectTransform));

        // Leaderboards: global, likes and medals tabs; the global and medals boards ask for the game services' login first.
        Prefab(Prefabs.UI_LEADERBOARDS_PANEL, p =>
        {
            // Tabs are created in this order: Global, Likes, Medals.
            foreach (string tab in new[] { "Global", "Likes", "Medals" })
            {
                Part(p, "Header/Categories/" + tab, typeof(BadgedButton));
            }
            // The group is added once its three tabs exist.
            Part(p, "Header/Categories", typeof(TabGroup));
            LeaderboardsPanel panel = p.AddComponent<LeaderboardsPanel>();
            // The Likes and Medals tabs are handed to the panel by field; Global is not, so only
            // these two paths must keep their names.
            Serialized(panel, "_likesButton", p.transform.Find("Header/Categories/Likes").GetComponent<BadgedButton>());
            Serialized(panel, "_medalsButton", p.transform.Find("Header/Categories/Medals").GetComponent<BadgedButton>());
        }, typeof(RectTransform));
        // The game services' login view that the global and medals boards show first: a button
        // with text and icon, and an explanation text.
        Prefab(Prefabs.UI_GAMECENTER_LOGIN_VIEW, p =>
        {
            Part(p, "LoginButton/Text", typeof(Text));
            Part(p, "LoginButton/Icon", typeof(Image));
            Part(p, "LoginButton", typeof(Button));
            Part(p, "Text", typeof(Text));
            p.AddComponent<GameCenterLoginView>();
        }, typeof(RectTransform));
        // The three board views are root components only; they have no child parts.
        Prefab(Prefabs.UI_GLOBAL_LEADERBOARD_VIEW, null, typeof(RectTransform), typeof(GlobalBackendLeaderboardView));
        Prefab(Prefabs.UI_LIKES_LEADERBOARD_VIEW, null, typeof(RectTransform), typeof(LikesLeaderboardView));
        Prefab(Prefabs.UI_MEDALS_LEADERBOARD_VIEW, null, typeof(RectTransform), typeof(MedalsBackendLeaderboardView));
        // ScoreRow is passed directly as the builder, so the plain score row has exactly the
        // player row plus rank and score.
        Prefab(Prefabs.UI_SCORE_ITEM, ScoreRow, typeof(RectTransform), typeof(Button), typeof(ButtonTransitionAnimator), typeof(ListItem));
        Prefab(Prefabs.UI_LIKE_SCORE_ITEM, p =>
        {
            // The likes row extends the score row with a score icon, a claim label, a bare Icon
            // object and an Indicator on the root.
            ScoreRow(p);
            Part(p, "ScoreIcon", typeof(Image));
            Part(p, "ScoreClaim/Label", typeof(Text));
            Part(p, "Icon");
            // Added after the Icon child it sits beside.
            p.AddComponent<Indicator>();
        }, typeof(RectTransform), typeof(Button), typeof(ButtonTransitionAnimator), typeof(ListItem));
        Prefab(Prefabs.UI_MEDAL_SCORE_ITEM, p =>
        {
            ScoreRow(p);
            // The three level names from Names become child names, one Text per medal level under
            // the row's root.
            foreach (string medal in new[] { Names.LEVEL_1, Names.LEVEL_2, Names.LEVEL_3 })
            {
                // Each medal child is named by the constant's value, so renaming a constant
                // renames the child too.
                Part(p, medal, typeof(Text));
            }
        }, typeof(RectTransform), typeof(Button), typeof(ButtonTransitionAnimator), typeof(ListItem));

        // A medal, announced in a notification panel; the Syranor account's login and register tabs.
        Prefab(Prefabs.UI_MEDAL_RECEIVED_VIEW, p =>
        {
            // Event name, medal icon and label, with the view added last.
            Part(p, "EventName", typeof(Text));
            Part(p, "MedalImage/Icon", typeof(Image));
            Part(p, "Label", typeof(Text));
            p.AddComponent<MedalReceivedView>();
        }, typeof(RectTransform));
        // Login and register tabs under Categories, then the group over them.
        Prefab(Prefabs.UI_SYRANOR_LOGIN_PANEL, p =>
        {
            Part(p, "Wrapper/Header/Categories/Login", typeof(CheckableButton));
            Part(p, "Wrapper/Header/Categories/Register", typeof(CheckableButton));
            Part(p, "Wrapper/Header/Categories", typeof(TabGroup));
            foreach (string content in new[] { "LoginContent", "RegisterContent" })
            {
                // For example, "LoginContent" gives "Wrapper/LoginContent/Form/".
                string form = "Wrapper/" + content + "/Form/";
                // The login form gets Username and Password; the register form also gets Email. So
                // the register branch creates three InputFields, such as
                // "Wrapper/RegisterContent/Form/Email/InputField".
                foreach (string field in content == "LoginContent" ? new[] { "Username", "Password" } : new[] { "Username", "Password", "Email" })
                {
                    Part(p, form + field + "/InputField", typeof(InputField));
                }
                // Both forms get an error line, a hint and a submit button with its text.
                Part(p, form + "ErrorStatus", typeof(Text));
                Part(p, form + "Hint", typeof(Text));
                Part(p, form + "SubmitButton/Text", typeof(Text));
                Part(p, form + "SubmitButton", typeof(Button));
            }
            // Each content object gets its view only after both forms are built, so either view's
            // fields are already there.
            Part(p, "Wrapper/LoginContent", typeof(SyranorLoginView));
            Part(p, "Wrapper/RegisterContent", typeof(SyranorRegisterView));
            // The panel goes on the root last, over both tabs and both views.
            p.AddComponent<SyranorLoginPanel>();
        }, typeof(RectTransform));

        // Roadside shop: one row per sale box (the last may be the extender), and the sale creator over the silo and barn goods.
        Prefab(Prefabs.UI_ROADSIDE_SHOP_PANEL, null, typeof(RectTransform), typeof(RoadsideShopPanel));
        // A sale box row: an image button with text, a coins price, a sold mark, and an expand
        // button that is a RushButton.
        Prefab("Prefabs/UI/RoadsideShop/ShopBox", p =>
        {
            Part(p, "Box/Image/Text", typeof(Text));
            Part(p, "Box/Image", typeof(Image), typeof(Button));
            Part(p, "Box/Coins/Text", typeof(Text));
            Part(p, "Box/Coins", typeof(Image));
            Part(p, "Box/Sold", typeof(Text));
            Part(p, "ExpandButton/Text", typeof(Text));
            Part(p, "ExpandButton", typeof(RushButton));
        }, typeof(RectTransform), typeof(Button), typeof(ButtonTransitionAnimator), typeof(ListItem));
        // The sale creator's storage tabs: silo, barn and fishing storage.
        Prefab(Prefabs.UI_SALE_CREATOR_PANEL, p =>
        {
            Part(p, "Tabs/Silo", typeof(CheckableButton));
            Part(p, "Tabs/Barn", typeof(CheckableButton));
            Part(p, "Tabs/FishingStorage", typeof(CheckableButton));
            // The common prefix of the product, price and input controls.
            string controls = "Wrapper/Wrapper/Content/Controls/";
            Part(p, controls + "Product/Image", typeof(Image));
            Part(p, controls + "Product/Text", typeof(Text));
            Part(p, controls + "Price/Text", typeof(Text));
            // Each of the two inputs gets a Minus and a Plus button, which makes four
            // TouchInputButtons.
            foreach (string input in new[] { "ProductInput", "PriceInput" })
            {
                Part(p, controls + input + "/Minus", typeof(TouchInputButton));
                Part(p, controls + input + "/Plus", typeof(TouchInputButton));
            }
            // Sale button and empty text close the content.
            Part(p, controls + "SaleButton", typeof(Button));
            Part(p, "Wrapper/Wrapper/Content/EmptyText", typeof(Text));
            // The TabGroup goes on the panel's root, not on the Tabs object that holds the three
            // tab buttons. It is added before SaleCreatorPanel.
            p.AddComponent<TabGroup>();
            p.AddComponent<SaleCreatorPanel>();
        }, typeof(RectTransform));
        // A goods row in the sale creator: an avatar image, a count and a Button on the root.
        Prefab(Prefabs.UI_STORAGE_LIST_ITEM, p =>
        {
            Part(p, "Avatar", typeof(Image));
            Part(p, "Count", typeof(Text));
        }, typeof(RectTransform), typeof(Button), typeof(ListItem));

        // Fishing competition: the info, friends and global tabs.
        Prefab("Prefabs/UI/Events/FishingEventPanel", p =>
        {
            // Unlike the social and leaderboards tabs, these three tabs are plain
            // CheckableButtons, not BadgedButtons.
            foreach (string tab in new[] { "Info", "Friends", "Global" })
            {
                Part(p, "Header/Categories/" + tab, typeof(CheckableButton));
            }
            // The group is added after the Info, Friends and Global tabs.
            Part(p, "Header/Categories", typeof(TabGroup));
            p.AddComponent<FishingEventPanel>();
        }, typeof(RectTransform));
        Prefab("Prefabs/UI/Events/FishingEventInfo", p =>
        {
            // Six Text parts: intro description, the active event's time left, score and score
            // label, the next event's time left, and the progress label.
            foreach (string text in new[] { "Intro/Description/Text", "ActiveInfo/TimeLeft", "ActiveInfo/ScoreInfo/Score", "ActiveInfo/ScoreInfo/Label", "NextEventInfo/TimeLeft", "ProgressBar/Label" })
            {
                Part(p, text, typeof(Text));
            }
            Part(p, "ActiveInfo/Image", typeof(Image));
            Part(p, "ProgressBar", typeof(ProgressBar));
            Part(p, "LocateButton", typeof(Button));
            // The info view gets the same five-cell fish table as the fishing score row.
            FishTable(p);
            // The view is added after the table and every text.
            p.AddComponent<FishingEventInfoView>();
        }, typeof(RectTransform));
        // Both competition boards are root components only.
        Prefab("Prefabs/UI/Events/FriendsFishingCompetitionLeaderboard", null, typeof(RectTransform), typeof(FriendsCompetitionLeaderboardView));
        Prefab("Prefabs/UI/Events/FishingCompetitionLeaderboard", null, typeof(RectTransform), typeof(FishingCompetitionLeaderboard));
        Prefab(Prefabs.UI_FISHING_SCORE_ITEM, p =>
        {
            // A fishing score row is a score row with a medal icon on the avatar and its own fish
            // table.
            ScoreRow(p);
            Part(p, "Avatar/MedalIcon", typeof(Image));
            FishTable(p);
        }, typeof(RectTransform), typeof(Button), typeof(ButtonTransitionAnimator), typeof(ListItem));
    }

    /// <summary>A row showing a player: name, picture and farm level.</summary>
    static void PlayerRow(GameObject p)
    {
        // Name, picture and level are the children every player, friend and score row shares.
        Part(p, "Name", typeof(Text));
        Part(p, "Avatar/Image", typeof(Image));
        Part(p, "Avatar/FarmLevel/LevelText", typeof(Text));
    }

    /// <summary>A relationships list's empty view, with its text.</summary>
    static void RelationshipsList(GameObject p)
    {
        // The Text is created under EmptyView before Find looks EmptyView up, so Find finds it.
        Part(p, "EmptyView/Text", typeof(Text));
        // This works only when the root already carries a RelationshipsView, as on the two lists
        // that use this builder. Otherwise GetComponent returns null.
        Serialized(p.GetComponent<RelationshipsView>(), "_emptyView", p.transform.Find("EmptyView"));
    }

    /// <summary>A leaderboard row: rank, player and score.</summary>
    static void ScoreRow(GameObject p)
    {
        // The player row's children come first; rank and score are added on top.
        PlayerRow(p);
        Part(p, "Rank/Text", typeof(Text));
        Part(p, "Score", typeof(Text));
    }

    /// <summary>A competition's fish, one cell each (named from 1): colour, best weight, fish icon and weight icon.</summary>
    static void FishTable(GameObject p)
    {
        // Cells are named 1 to 5, so the loop creates "Table/1" through "Table/5" with four parts
        // each.
        for (int i = 1; i <= 5; i++)
        {
            string cell = "Table/" + i;
            Part(p, cell + "/Weight", typeof(Text));
            Part(p, cell + "/Fish", typeof(Image), typeof(Button));
            Part(p, cell + "/WeightIcon", typeof(Image));
            // The cell's own Image is added after its three children, on the object their paths
            // already created.
            Part(p, cell, typeof(Image));
        }
    }
}
