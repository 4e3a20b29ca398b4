/*
 * Info panel for an animal building that offers two drag actions once the building has animals:
 * feeding at item 0 and collecting at item 1. Starting a drag creates a swipe detector,
 * AnimalFeeder or AnimalCollector, whose Update drives each drag frame. A drop counts only if that
 * detector performed an action. Each lazy update lets an item be dragged only while some animal is
 * hungry or ready. A product-removed event, registered from show until dismiss, refreshes the
 * actions.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AnimalBuildingInfoPanel : BuildingInfoPanel {
	private const int ACTION_FEED = 0;
	private const int ACTION_COLLECT = 1;

	private AnimalBuilding _animalBuilding;
	/// <summary>
	/// This holds a bit mask from LayerMask.GetMask, not a layer index.
	/// </summary>
	private int _animalsLayer;
	private ObjectSwipeDetector _swipe;

	public AnimalBuildingInfoPanel() {
	}

	protected override void Awake() {
		base.Awake();
		_animalsLayer = LayerMask.GetMask("Animals");
	}

	protected override Transform CreateContentView() {
		Transform contentView = base.CreateContentView();
		Button helpButton = contentView.Find("HelpButton").GetComponent<Button>();
		helpButton.gameObject.SetActive(true);
		Utils.SetListener(helpButton.onClick, OnHelpClick);
		return contentView;
	}

	private void OnHelpClick() {
		int readyCount = _animalBuilding.GetReadyAnimalCount();
		// Shows the collect hint when any product is ready, and the feed hint otherwise.
		if (readyCount > 0) {
			UIController.instance.ShowAnimalCollectHintPanel(this);
		} else {
			UIController.instance.ShowAnimalFeedHintPanel(this);
		}
	}

	public override void OnBeforeShow() {
		base.OnBeforeShow();
		Events.Register(OnProductRemoved, GameEvent.Type.PRODUCT_REMOVED);
	}

	protected override void OnDismiss() {
		base.OnDismiss();
		Events.Unregister(OnProductRemoved, GameEvent.Type.PRODUCT_REMOVED);
	}

	private void OnProductRemoved(GameEvent ev) {
		RefreshActions();
	}

	protected override RecyclerAdapter GetAdapter(int category) {
		// Without animals no adapter is returned. Otherwise item 0 uses the feed product's sprite
		// and item 1 the fixed collect sprite.
		if (_animalBuilding.animals.Count > 0) {
			Type feedType = _animalBuilding.GetFeedType();
			SimpleActionAdapter recyclerAdapter = new SimpleActionAdapter(new string[] {
				UIController.GetSpriteName(feedType), "action_collect"
			});
			recyclerAdapter.decorator = DecorateDefaultActions;
			return recyclerAdapter;
		}
		return null;
	}

	private void DecorateDefaultActions(ListItem item) {
		UIController.DisplaySprite((string) item.tagObject, item.GetCachedComponent<Image>("Icon"));
		item.badge.showZeros = true;
		if (item.index == 0) {
			// The feed item's badge shows the stored feed count, zero included, and its tooltip
			// names the feed type captured here.
			item.badge.badge = Storage.GetCount(_animalBuilding.GetFeedType()).ToString();
			Type feedType = _animalBuilding.GetFeedType();
			item.onTooltip = delegate (ListItem li) {
				Tooltip.Show(li.tooltipAnchor, Product.GetName(feedType), Product.GetDescription(feedType), null);
			};
		} else {
			item.onTooltip = null;
			item.badge.HideBadges();
		}
	}

	protected override void ApplyObject(object obj) {
		// The building is assigned before the base call, so it is already set if the base code
		// calls back into this panel.
		_animalBuilding = obj as AnimalBuilding;
		base.ApplyObject(obj);
	}

	protected override void OnDragStart(DragObject item) {
		base.OnDragStart(item);
		bool feedRow = (item as ListItem).index == 0;
		// Raycast thickness is the dragged item's world width scaled by DEFAULT_HIT_RECT_FACTOR.
		float hitThickness = item.worldRect.width * DEFAULT_HIT_RECT_FACTOR;
		if (feedRow) {
			this._swipe = new AnimalFeeder(this, _animalBuilding.GetAnimalType()) {
				raycastThickness = hitThickness
			};
		} else {
			this._swipe = new AnimalCollector(_animalBuilding.GetAnimalType()) {
				raycastThickness = hitThickness
			};
		}
	}

	protected override bool OnDrag(DragObject item) {
		// Once a detector exists, its Update result replaces the base drag handling.
		return (_swipe != null) ? _swipe.Update() : base.OnDrag(item);
	}

	protected override void OnDragWhenDisabled(DragObject item) {
		// Dragging a disabled item shows a toast: item 1 means no product is ready, and any other
		// item means no animal is hungry.
		if ((item as ListItem).index == 1) {
			UIController.ShowToastMessage(Utils.GetLocalized("Panel.Animal.NoReadyAnimals"));
		} else {
			UIController.ShowToastMessage(Utils.GetLocalized("Panel.Animal.NoHungryAnimals"));
		}
	}

	protected override void OnDragEnd(DragObject item) {
		base.OnDragEnd(item);
		// Marks the drop as successful only when the swipe fed or collected at least once.
		if (_swipe != null && _swipe.actionPerformed) {
			item.dropResult = DragObject.DropResult.DROPPED;
		}
	}

	protected override void LazyUpdate() {
		if (_animalBuilding.animals.Count > 0) {
			// Both lookups rely on item 0 being feed and item 1 being collect, as built in
			// GetAdapter.
			_list.GetItem(0).dragEnabled = _animalBuilding.HasHungryAnimal();
			_list.GetItem(1).dragEnabled = _animalBuilding.HasReadyAnimal();
		}
	}
}
