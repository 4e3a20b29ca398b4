using System;

/// <summary>
/// The home panel: tabs for the decorations storage, the collectibles, the achievements and the
/// settings. Showing it with a tab's prefab path opens that tab.
/// </summary>
public class HomePanel : TabbedPanel {
	public const int TAB_DECORATIONS = 0;
	public const int TAB_COLLECTIBLES = 1;
	public const int TAB_ACHIEVEMENTS = 2;
	public const int TAB_SETTINGS = 3;

	private static readonly string[] TABS = {
		Prefabs.UI_DECORATIONS_STORAGE_PANEL,
		Prefabs.UI_COLLECTIBLES_PANEL,
		Prefabs.UI_ACHIEVEMENTS_INFO_PANEL,
		Prefabs.UI_SETTINGS_VIEW
	};

	protected override void ApplyObject(object obj) {
		string prefab = obj as string;
		int tab = prefab == null ? -1 : Array.IndexOf(TABS, prefab);
		if (tab >= 0) {
			ShowTab(tab);
		} else {
			base.ApplyObject(obj);
		}
	}

	protected override string GetContentPrefab(int tabIndex) {
		return TABS[tabIndex];
	}
}
