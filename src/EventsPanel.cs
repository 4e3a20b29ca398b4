/// <summary>
/// The events board's panel for global events other than bonuses and fishing: the event's info,
/// then the friends' and the global leaderboards. The object is the event controller.
/// </summary>
public class EventsPanel : TabbedPanel {
	private static readonly string[] TABS = {
		Prefabs.UI_GLOBAL_BONUS_VIEW,
		Prefabs.UI_GLOBAL_LEADERBOARD_VIEW,
		Prefabs.UI_MEDALS_LEADERBOARD_VIEW
	};

	protected override void ApplyObject(object obj) {
		base.ApplyObject(obj);
		SetTitle(Utils.GetLocalized("Panel.Events.Title"));
	}

	/// <summary>
	/// Without a running event the info tab says so.
	/// </summary>
	protected override string GetContentPrefab(int tabIndex) {
		TimedEvent currentEvent = (_object as GlobalEventController).currentEvent;
		if (tabIndex == 0 && (currentEvent == null || !currentEvent.started || currentEvent.timeToStart.TotalSeconds > 0)) {
			return Prefabs.UI_NO_EVENT_VIEW;
		}
		return TABS[tabIndex];
	}
}
