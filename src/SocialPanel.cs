/*
 * Runs the social list panel with a Following tab and a Friends tab. Applying the panel or
 * changing tabs sets the empty-list text and reloads through the base list. RequestDataLoad
 * fetches either followed players or the combined friends list. OnRelationshipsLoaded keeps the
 * result in _data and signals the base, and GetList hands _data back. Each row shows a shortened
 * name, avatar and level, and pulses while the relationship is recent and mutual. A relationship
 * counts as seen when its row is clicked, reused for another item or still visible when the panel
 * closes, and the Friends tab badge is then refreshed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SocialPanel : ListViewPanel
{
    /// <summary>
    /// Following category tab index
    /// </summary>
    public const int TAB_FOLLOWING = 0;

    /// <summary>
    /// Friends category tab index
    /// </summary>
    public const int TAB_FRIENDS = 1;

    private int _currentCategory;
    private IEnumerable _data;

    /// <summary>
    /// Group for switching between the categories.
    /// </summary>
    private TabGroup _tabs;

    /// <summary>
    /// Text displayed when there are no items in the list.
    /// </summary>
    private Text _emptyViewText;

    /// <summary>
    /// Button that opens the social management panel.
    /// </summary>
    private BadgedButton _manageButton;

    /// <summary>
    /// Button that opens the leaderboards panel.
    /// </summary>
    private BadgedButton _leaderboardsButton;

    /// <summary>
    /// Assigned in the inspector, unlike the other UI fields, which Awake finds by path.
    /// </summary>
    [SerializeField]
    private BadgedButton _friendsTab;

    /// <summary>
    /// For switching tabs.
    /// </summary>
    private DoubleClickConfirm _clickConfirm;

    protected override void Awake()
    {
        base.Awake();

        _leaderboardsButton = transform.Find("Wrapper/Content/Header/LeaderboardsButton").GetComponent<BadgedButton>();
        Utils.SetListener(_leaderboardsButton.onClick, () => UIController.instance.ShowLeaderboardsPanel(this));
        // Each badge shows the sum of its notification sources. Flag sources add 1, and count
        // sources add their full count.
        _leaderboardsButton.badgeCounter.notificationSources += () => GameController.likesController.hasLikesToClaim ? 1 : 0;
        _leaderboardsButton.badgeCounter.notificationSources += () => GlobalEventMetrics.instance.requiresAttention ? 1 : 0;
        
        _manageButton = transform.Find("Wrapper/Content/Header/ManageButton").GetComponent<BadgedButton>();
        Utils.SetListener(_manageButton.onClick, () => UIController.instance.ShowManageSocialPanel(this));
        _manageButton.badgeCounter.notificationSources += () => GameController.socialListsManager.newIncomingFriendRequestCount;
        _manageButton.badgeCounter.notificationSources += () => GameController.playerManager.facebook.requiresAttention ? 1 : 0;
        _friendsTab.badgeCounter.notificationSources += () => GameController.socialListsManager.newAcceptedFriendRequestsCount;

        _tabs = transform.Find("Wrapper/Content/Categories").GetComponent<TabGroup>();
        _tabs.onTabChanged += OnTabChanged;

        _emptyViewText = _emptyView.GetComponentInChildren<Text>(true);

        transform.Find("Wrapper/Content/Categories/InactiveTabs/Friends/Label").GetComponent<Text>().text
            = Utils.GetLocalized("Panel.Social.Friends");
        transform.Find("Wrapper/Content/Categories/Tabs/Following/Label").GetComponent<Text>().text
            = Utils.GetLocalized("Panel.Social.Following");

        // Visiting a friend's farm needs a confirming second tap.
        _clickConfirm = new DoubleClickConfirm(Utils.GetLocalized("UI.TapAgainToVisit"));
    }

    protected override bool UpdateSelf()
    {
        return false;
    }

    public void ShowTab(int tab)
    {
        _tabs.SetCurrent(tab, false);
    }

    protected override void ApplyObject(object obj)
    {
        // A tab already chosen (index 0 or above) is kept. Otherwise the tab comes from obj. When
        // the tab doesn't change, OnTabChanged is called directly so the text and list still
        // refresh.
        int tab = currentTab >= 0 ? currentTab : Utils.Cast<int>(obj);
        if (tab != currentTab)
            ShowTab(tab);
        else
            OnTabChanged( _tabs.GetButton(currentTab), currentTab);
    }

    protected override void OnHidden(bool hidden)
    {
        base.OnHidden(hidden);

        if (!hidden)
        {
            _manageButton.UpdateBadge();
            _leaderboardsButton.UpdateBadge();
            Refresh();
        }
    }

    private void OnTabChanged(CheckableButton b, int index)
    {
        RefreshInfoLabel(index);
        // This calls the base ApplyObject with the tab index, bypassing this class's override.
        base.ApplyObject(currentTab); // reload
    }

    private void RefreshInfoLabel(int index)
    {
        if (index == TAB_FOLLOWING)
        {
            _emptyViewText.text = Utils.GetLocalized("Panel.Social.FollowingListEmpty");
        }
        else if (index == TAB_FRIENDS)
        {
            _emptyViewText.text = Utils.GetLocalized("Panel.Social.FriendListEmpty");
        }
    }

    protected override IEnumerable GetList(object obj)
    {
        return _data;
    }

    protected override bool RequestDataLoad()
    {
        int tab = _tabs.current;
        // Any tab other than Following loads the combined friends list, which includes Facebook
        // friends and the bot.
        if (tab != TAB_FOLLOWING)
        {
            GameController.socialListsManager.GetCombinedFriends(OnRelationshipsLoaded);
        }
        else
        {
            GameController.socialListsManager.GetFollowing(OnRelationshipsLoaded);
        }
        
        // Returns true at once; the list arrives later through OnRelationshipsLoaded.
        return true;
    }

    private void OnRelationshipsLoaded(List<PlayerRelationship> result)
    {
        _data = result;
        OnDataAvailable();
    }

    protected override void OnCreateRow(ListItem item, object forObject)
    {
        PlayerRelationship rel = (PlayerRelationship)item.tagObject;
        Player player = rel.relatedPlayer;

        // Name
        Text text = item.GetCachedComponent<Text>("Name");
        text.text = Truncate(player.name);

        // Avatar
        Image image = item.GetCachedComponent<Image>("Avatar/Image");
        if(image != null)
            GameController.playerManager.DisplayPicture(player, image);

        // Level
        item.GetCachedComponent<Text>("Avatar/FarmLevel/LevelText").text = player.level.ToString();

        bool needsHelp = false;
        item.GetCachedComponent<Image>("Avatar/NeedsHelpNotification").gameObject.SetActive(needsHelp);

        bool isRecent = GameController.socialListsManager.IsRecent(rel);

        // A row pulses only for a recent relationship that is also mutual.
        item.GetComponent<ButtonTransitionAnimator>().SetPulseEnabled(isRecent && rel.IsMutual());
    }

    public static string Truncate(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return value;
        }

        // For example, a 14-character name becomes its first 10 characters plus "...", 13
        // characters in all. A 13-character name is left unchanged.
        return value.Length > 13 ? value.Substring(0, 10) + "..." : value;
    }

    protected override void OnBeforePopulate(ListItem item, object forObject)
    {
        base.OnBeforePopulate(item, forObject);
        
        PlayerRelationship rel = (PlayerRelationship)item.tagObject;
        // When a row is reused for a different object, the relationship it showed before is marked
        // seen first.
        if (rel != null && rel != forObject)
        {
            MarkNotified(rel);
        }
    }

    protected override void OnDismiss()
    {
        // Marks every row still on screen as seen when the panel closes (rows left over from a
        // longer list are switched off).
        foreach (Transform row in listContainer)
        {
            if (!row.gameObject.activeSelf)
                continue;
            ListItem item = row.GetComponentInChildren<ListItem>();
            PlayerRelationship rel = (PlayerRelationship)item.tagObject;
            
            if (rel != null)
            {
                MarkNotified(rel);
            }
        }
        
        base.OnDismiss();
    }

    private void MarkNotified(PlayerRelationship pr)
    {
        // The badge is redrawn only when an entry actually left the recent set.
        if (GameController.socialListsManager.MarkNotRecent(pr))
        {
            _friendsTab.UpdateBadge();
        }
    }

    protected override void UpdateRow(ListItem item)
    {
        // Updating simply rebuilds the row from its tagged relationship.
        OnCreateRow(item, item.tagObject);
    }

    protected override string GetRowPrefabName()
    {
        return Prefabs.UI_SOCIAL_LIST_ITEM;
    }

    public override void OnItemClick(ListItem item)
    {
        PlayerRelationship pr = item.tagObject as PlayerRelationship;
        MarkNotified(pr);

        Player friend = pr.relatedPlayer;
        // The farm loads only when the confirm helper reports a confirmed click. Dismiss runs
        // first, so visible rows are marked seen before the farm loads.
        if(_clickConfirm.OnClick(friend))
        {
            Dismiss();
            GameController.instance.LoadOtherFarm(friend);
        }
    }

    public int currentTab {
        // The active tab index is taken from the tab group, the same value RequestDataLoad reads.
        get { return _tabs.current; }
    }
}
