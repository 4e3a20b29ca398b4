/*
 * Tabbed panel with the global, likes and medals leaderboards and badges on the likes and medals
 * buttons. Badge counts come from delegates added in Awake. ApplyObject registers for like events
 * that refresh the badges and OnDismiss unregisters them, so the two stay paired. The default tab
 * prefers a badged one, and the native-service tabs show a login view until the local user is
 * authenticated.
 */
using System;
using VoxelBusters.NativePlugins;

public class LeaderboardsPanel : TabbedPanel {
	/// <summary>
	/// Indexed by the TAB_ constants below, so the order must match them.
	/// </summary>
	private static string[] TABS = new string[]{
		Prefabs.UI_GLOBAL_LEADERBOARD_VIEW,
		Prefabs.UI_LIKES_LEADERBOARD_VIEW,
		Prefabs.UI_MEDALS_LEADERBOARD_VIEW,
	};

	private const int TAB_GLOBAL_LEADERBOARD = 0;
	private const int TAB_LIKES_LEADERBOARD = 1;
	private const int TAB_MEDALS_LEADERBOARD = 2;

	[UnityEngine.SerializeField] private BadgedButton _likesButton;
	[UnityEngine.SerializeField] private BadgedButton _medalsButton;
    
    protected override void Awake() {
        base.Awake();
        // Each source adds 0 or 1, so a badge shows that something is pending, not how much.
        _likesButton.badgeCounter.notificationSources += () => {
            return GameController.likesController.hasLikesToClaim ? 1 : 0;
        };
        _medalsButton.badgeCounter.notificationSources += () => {
            return GlobalEventMetrics.instance.requiresAttention ? 1 : 0;
        };
    }

	protected override void ApplyObject (object obj) {
		SetTitle(Utils.GetLocalized("Panel.Social.Leaderboards"));
		base.ApplyObject(obj);
		Events.Register(RefreshBadges, new[]{
			GameEvent.Type.PLAYER_LIKED,
			GameEvent.Type.PLAYER_LIKE_CLAIMED
		});
	}

    protected override int GetDefaultTab() {
        // When both buttons have badges, the likes tab wins over medals.
        if (_likesButton.hasBadge) {
            return TAB_LIKES_LEADERBOARD;
        }
        if (_medalsButton.hasBadge) {
            return TAB_MEDALS_LEADERBOARD;
        }
        return base.GetDefaultTab();
    }

	protected override void OnDismiss() {
		base.OnDismiss();
		Events.Unregister(RefreshBadges, new[]{
			GameEvent.Type.PLAYER_LIKED,
			GameEvent.Type.PLAYER_LIKE_CLAIMED
		});
	}

	protected override void OnContentViewShown (View view) {
		if(view is GameCenterLoginView) {
			(view as GameCenterLoginView).loginCallback = user => {
				Refresh();
			};
		}
	}

	protected override string GetContentPrefab (int tabIndex) {
		// The likes tab (index 1) is loaded from the backend, so it skips the native login check.
		if(tabIndex == TAB_GLOBAL_LEADERBOARD || tabIndex == TAB_MEDALS_LEADERBOARD) {
			if(!NPBinding.GameServices.LocalUser.IsAuthenticated) {
				return Prefabs.UI_GAMECENTER_LOGIN_VIEW;
			}
		}
		return TABS[tabIndex];
	}

	public void RefreshBadges(GameEvent ev) {
		_likesButton.UpdateBadge();
		_medalsButton.UpdateBadge();
	}
}
