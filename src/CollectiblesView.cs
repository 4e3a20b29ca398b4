/*
 * Lists the collectibles of the tab picked in the header. Each tab change re-applies the view with
 * the tab index, and GetList maps that index to a collectible type, sorts the stored products and
 * updates the unlocked count. Each row is then decorated as revealed or locked. Rows leaving view
 * through recycling, and all rows still present when the view is disabled, have their NEW and
 * COMPLETED metadata cleared, after which the tab badges are recounted. After each apply the list
 * scrolls to the first item in the current category that still has metadata set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

public class CollectiblesView : RecyclerListView {
	public const int COLLECTIBLE_BUILDINGS = 0;
	public const int COLLECTIBLE_GLASSES = 1;
	public const int COLLECTIBLE_HATS = 2;
	public const int COLLECTIBLE_TOYS = 3;

	private Type _currentCategory;

	private TabGroup _tabs;
	private Text _unlockedCollectiblesText;

	protected override void Awake() {
		base.Awake();

		_tabs = transform.Find("Header/Categories").GetComponent<TabGroup>();
		_tabs.onTabChanged = OnTabChanged;

		_unlockedCollectiblesText = transform.Find("Header/UnlockedCount").GetComponent<Text>();
	}

	protected override void ApplyObject(object obj) {
		base.ApplyObject(obj);

		GetComponentInParent<Panel>().SetTitle(Utils.GetLocalized("Panel.Collectibles.Title"));
		RefreshBadges();

		ScrollToUnclaimed();
	}

	public void ScrollToUnclaimed() {
		// Metadata is read as an int, so any flag still set counts as unclaimed. With no match the
		// index is negative and the scroll position is left as is.
		int index = Utils.IndexOf(((ListViewAdapter)layout.adapter).items, (object item) =>
			_currentCategory.IsAssignableFrom(item.GetType()) &&
		    (int)Storage.collectibles.GetMetadata(item.GetType()) > 0
		);

		if (index >= 0) {
			layout.ScrollToPosition(index, true);
		}
	}
    
	private void OnTabChanged(CheckableButton b, int index) {
		ApplyObject(index);
	}

	protected override IEnumerable GetList(object obj) {
		int index = _tabs.current;

		// A negative tab index falls back to the first category; the category array is indexed by
		// the same numbers as the tab constants.
		_currentCategory = CollectiblesStorage.COLLECTIBLES_CATEGORIES[0];
		if(index >= 0) {
			_currentCategory = CollectiblesStorage.COLLECTIBLES_CATEGORIES[index];
		}

		switch(index) {
			case COLLECTIBLE_GLASSES:
				return GetList<Glasses>();

			case COLLECTIBLE_HATS:
				return GetList<Hat>();
			
			case COLLECTIBLE_TOYS:
				return GetList<Toy>();

			case COLLECTIBLE_BUILDINGS:
			default:
				return GetList<BuildingCollectible>();
		}
	}


	public void RefreshBadges() {
		for(int i = 0 ; i < _tabs.buttonCount ; i++) {
			(_tabs.GetButton(i) as BadgedButton).badge = CollectiblesStorage.GetCollectiblesWaitingForAction(CollectiblesStorage.COLLECTIBLES_CATEGORIES[i]).ToString();
		}
	}


	private List<T> GetList<T>() where T : CollectibleProduct {
		List<T> list = Storage.GetProducts<T>(null);

		// buildings sorting
		if(typeof(T).IsAssignableFrom(typeof(BuildingCollectible))) {
			list.Sort(new CollectibleProduct.BuildingCollectibleComparer<T>());
		}
		// regular sorting
		else {
			list.Sort(new CollectibleProduct.TypeComparer<T>());
		}

		RefreshUnlockedCount(list);

		return list;
	}

	void RefreshUnlockedCount<T>(List<T> list) where T : CollectibleProduct {
		int count = list.Where(cp => cp.IsUnlocked()).Count();
		// For 7 unlocked out of 20, this gives 35 percent.
		int percent = Mathf.RoundToInt((float)count * 100 / list.Count);

		_unlockedCollectiblesText.text = string.Format(Utils.GetLocalized("Panel.Collectibles.Unlocked"), percent, count, list.Count);
	}

	protected override string GetRowPrefabName() {
		return Prefabs.UI_COLLECTIBLE_LIST_ITEM;
	}

	protected override void OnCreateRow(ListItem row, object forObject) {
		CollectibleProduct cp = (CollectibleProduct)forObject;

        row.GetComponent<CollectibleListItem>().Decorate(cp, cp.IsRevealed());
	}

	protected override void UpdateRow(ListItem item) {
		OnCreateRow(item, item.tagObject);
	}

	protected override void OnBeforePopulate(ListItem item, object forObject) {
		// tagObject still holds the product the recycled row showed before; when it differs from
		// the new one, the old one is treated as seen.
		CollectibleProduct cp = (CollectibleProduct)item.tagObject;
		if(cp != null && cp != forObject) {
			AutoMark(item as ClickableCollectibleListItem);
		}
	}

	private void AutoMark(ClickableCollectibleListItem item) {
		CollectibleProduct cp = item.tagObject as CollectibleProduct;
		if(cp != null) {
			if(cp.IsWaitingForAction()) {
				Storage.collectibles.RemoveMetadata(cp.GetType(), Storage.Metadata.NEW | Storage.Metadata.COMPLETED);
				RefreshBadges();
				UpdateRow(item);
			}
		}
	}

	protected override void OnDisable() {
		foreach(Transform child in listContainer) {
			ClickableCollectibleListItem item = child.GetComponent<ClickableCollectibleListItem>();
			AutoMark(item);
		}

		base.OnDisable();
	}

	protected override bool UpdateSelf() {
		return false;
	}
}
