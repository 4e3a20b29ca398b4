/*
 * Tabbed panel for the fishing competition. It has info, friends and global leaderboard tabs, and
 * tab 0 switches to a no-event view when no event is running yet.
 */
using UnityEngine;

public class FishingEventPanel : TabbedPanel {

	/// <summary>
	/// Array index equals tab index: info, friends leaderboard, then global leaderboard.
	/// </summary>
	private static readonly string[] TABS = new string[] {
		"Prefabs/UI/Events/FishingEventInfo",
		"Prefabs/UI/Events/FriendsFishingCompetitionLeaderboard",
		"Prefabs/UI/Events/FishingCompetitionLeaderboard"
	};

	public FishingEventPanel() { }

	protected override void ApplyObject(object obj) {
		base.ApplyObject(obj);
		SetTitle(Utils.GetLocalized("Building.FishingEventsBoard"));
	}

	// Triggered callback when view is shown
	protected override void OnContentViewShown(View view) {
		if(view is FacebookLoginView) {
			(view as FacebookLoginView).loginCallback = (user) => Refresh();
		}
	}

	protected override string GetContentPrefab(int tabIndex) {
		var controller = GetObjectForTab(tabIndex) as GlobalEventController;
		var currentEvent = controller.currentEvent;
		// The info tab is replaced when there is no event, it has not started, or its countdown is
		// still running. The leaderboard tabs always load.
		var showInfo = currentEvent == null || !currentEvent.started || currentEvent.timeToStart.TotalSeconds > 0;
		if(showInfo && tabIndex == 0) return Prefabs.UI_NO_EVENT_VIEW;
		return TABS[tabIndex];
	}
}
