/// <summary>
/// Tabbed social panel whose four tabs map by index to content prefabs. While Facebook is not
/// logged in, the Facebook tab uses the login view instead. When that login view is shown, the
/// panel gives it a callback that calls Refresh after a successful login, so the tab is requested
/// again while logged in. Badge counts on the Facebook and friends buttons come from delegates
/// added in Awake. UpdateBadges updates both buttons, and child views call it.
/// </summary>
public class ManageSocialPanel : TabbedPanel
{
    private const int TAB_INVITES = 0;
    private const int TAB_INGAME_FRIENDS = 1;
    private const int TAB_FOLLOWING = 2;
    private const int TAB_FACEBOOK = 3;

    [UnityEngine.SerializeField]
    BadgedButton
    _facebookButton,
    _friendsButton;

    private PlayerManager _pm;

    /// <summary>
    /// The order must match the TAB_ constants, because GetContentPrefab indexes this array
    /// directly by tab index.
    /// </summary>
    private static string[] TABS = new string[] {
        Prefabs.UI_MANAGE_SOCIAL_INVITES_VIEW,
        Prefabs.UI_MANAGE_SOCIAL_INGAME_FRIENDS_VIEW,
        Prefabs.UI_MANAGE_SOCIAL_FOLLOWERS_VIEW,
        Prefabs.UI_FACEBOOK_FRIENDS_VIEW
    };

    protected override void Awake()
    {
        base.Awake();
        // Adds 1 to the Facebook badge while Facebook requires attention, and 0 otherwise.
        _facebookButton.badgeCounter.notificationSources += () => GameController.playerManager.facebook.requiresAttention ? 1 : 0; 
        // The friends badge counts new incoming friend requests.
        _friendsButton.badgeCounter.notificationSources += () => GameController.socialListsManager.newIncomingFriendRequestCount;
    }

    protected override void ApplyObject(object obj)
    {
        SetTitle(Utils.GetLocalized("Panel.Social.Friends"));
        _pm = GameController.playerManager;
        // The Facebook button is hidden before base.ApplyObject builds the tabs.
        if (!Utils.FACEBOOK_AVAILABLE)
        {
            _facebookButton.gameObject.SetActive(false);
        }
        base.ApplyObject(obj);
    }

    protected override string GetContentPrefab(int tabIndex)
    {
        if (tabIndex == TAB_FACEBOOK && !_pm.facebook.isLoggedIn)
        {
            return Prefabs.UI_FACEBOOK_LOGIN_VIEW;
        }
        else
        {
            return TABS[tabIndex];
        }
    }

    protected override void OnContentViewShown(View view)
    {
        if (view is FacebookLoginView)
        {
            (view as FacebookLoginView).loginCallback = user =>
            {
                Refresh();
            };
        }
    }

    public void UpdateBadges()
    {
        _facebookButton.UpdateBadge();
        _friendsButton.UpdateBadge();
    }
}
