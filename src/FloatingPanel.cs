using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Panel that floats beside an object of the farm (an animal, a building) while the camera frames
/// it. Its content comes from CreateContentView, and it lists the actions of the current category
/// (GetAdapter), whose rows the player drags onto the object: dragging over the object "enters the
/// frame", dropping there applies the action.
/// </summary>
public abstract class FloatingPanel : Panel {
	/// <summary>
	/// How much wider than the dragged icon the area is that a drag action reaches.
	/// </summary>
	public const float DEFAULT_HIT_RECT_FACTOR = 1.5f;

	protected Transform _contentView;
	protected RecyclerListView _list;
	protected int _currentCategory;

	private object _focusedObject;
	private DragObject _draggedItem;
	private bool _inFrame;

	protected abstract Transform CreateContentView();

	protected override void Awake() {
		base.Awake();
		// Taps are handled below: on the object they start its gestures, elsewhere they close.
		dismissOutside = false;
		_contentView = CreateContentView();
		_contentView.SetParent(FindOrCreate<Transform>("Content"), false);
		ActionList list = FindOrCreate<Transform>("Actions").gameObject.AddComponent<ActionList>();
		list.panel = this;
		_list = list;
	}

	public override void OnBeforeShow() {
		base.OnBeforeShow();
		InputModule.onInputStart -= OnInputStart;
		InputModule.onInputStart += OnInputStart;
		// A drag followed since the panel was dismissed is followed by Update again.
		InputModule.onInputEnd -= OnDraggedInputEnd;
	}

	private void OnDestroy() {
		// A panel destroyed while it shows (its game torn down) lets go of the input module's events.
		InputModule.onInputStart -= OnInputStart;
		InputModule.onInputEnd -= OnDraggedInputEnd;
	}

	protected override void ApplyObject(object obj) {
		bool changed = obj != _focusedObject;
		_focusedObject = obj;
		Focus(obj, changed);
		DisplayActions(_currentCategory);
	}

	/// <summary>
	/// Frames the object in the screen space the panel leaves free.
	/// </summary>
	protected virtual void Focus(object obj, bool positionChanged) {
		Component component = obj as Component;
		if (component != null) {
			CameraController.instance.LockOnTarget(component.gameObject, GetScreenFreeSpace());
		}
	}

	/// <summary>
	/// Shows the panel for another object.
	/// </summary>
	public void SwitchFocusedObject(object obj) {
		Recreate(obj);
	}

	protected virtual RecyclerAdapter GetAdapter(int category) {
		return null;
	}

	/// <summary>
	/// Lists the actions of a category.
	/// </summary>
	protected virtual void DisplayActions(int category) {
		_currentCategory = category;
		_list.SetAdapter(GetAdapter(category));
		OnCategoryChanged(category);
	}

	/// <summary>
	/// Lists the current actions again (stock changed).
	/// </summary>
	public void RefreshActions() {
		DisplayActions(_currentCategory);
	}

	protected virtual void OnCategoryChanged(int current) {
		Tooltip.DismissCurrent();
	}

	protected override void OnDismiss() {
		base.OnDismiss();
		InputModule.onInputStart -= OnInputStart;
		_focusedObject = null;
		_inFrame = false;
		// A drag that began while the panel showed is followed to its end (Update stops now).
		if (_draggedItem != null) {
			InputModule.onInputEnd += OnDraggedInputEnd;
			return;
		}
		_currentCategory = 0;
	}

	private void OnDraggedInputEnd(int pointerId, bool canceled) {
		if (_draggedItem.dragging) {
			return;
		}
		InputModule.onInputEnd -= OnDraggedInputEnd;
		DragObject item = _draggedItem;
		_draggedItem = null;
		OnDragEnd(item);
		_currentCategory = 0;
	}

	private void OnInputStart(int pointerId) {
		if (!IsShowing() || current != this || HasPointer(true)) {
			return;
		}
		if (IsPointerOnFocusedObject(Input.mousePosition)) {
			OnInputOnFocusedObjectStarted(pointerId);
		} else if (DismissOnCameraMove()) {
			Dismiss();
		}
	}

	/// <summary>
	/// A touch began on the framed object.
	/// </summary>
	protected virtual void OnInputOnFocusedObjectStarted(int pointerIndex) {
		Tooltip.DismissCurrent();
	}

	/// <summary>
	/// Whether dragging on the framed object moves the camera away (and so closes the panel).
	/// </summary>
	protected virtual bool ShouldDismissOnFocusedObjectDrag() {
		return true;
	}

	protected virtual bool IsPointerOnFocusedObject(Vector3 location) {
		MapObject mapObject = _focusedObject as MapObject;
		return mapObject != null && mapObject.GetBounds().IntersectRay(Camera.main.ScreenPointToRay(location));
	}

	/// <summary>
	/// Follows the drag of the action rows: start, each frame of the drag, entering and leaving
	/// the framed object, and the drop.
	/// </summary>
	private void Update() {
		if (!IsShowing()) {
			return;
		}
		DragObject dragged = null;
		foreach (Transform row in _list.listContainer) {
			ListItem item = row.GetComponent<ListItem>();
			if (item != null && row.gameObject.activeSelf && item.dragging) {
				dragged = item;
				break;
			}
		}
		if (dragged != _draggedItem) {
			if (_draggedItem != null) {
				OnDragEnd(_draggedItem);
			}
			_draggedItem = dragged;
			if (dragged != null) {
				OnDragStart(dragged);
			}
		}
		if (_draggedItem != null) {
			OnDrag(_draggedItem);
		}
	}

	protected virtual void OnDragStart(DragObject item) {
		_inFrame = false;
		Tooltip.DismissCurrent();
	}

	/// <summary>
	/// True while the dragged item is over the framed object.
	/// </summary>
	protected virtual bool OnDrag(DragObject item) {
		bool over = IsPointerOnFocusedObject(Input.mousePosition);
		if (over && !_inFrame) {
			_inFrame = OnFrameEnter(item);
		} else if (!over && _inFrame) {
			_inFrame = false;
			OnFrameExit(item);
		}
		return _inFrame;
	}

	/// <summary>
	/// A drop on the framed object applies the action; the item stays dropped unless the action
	/// sends it back to the list.
	/// </summary>
	protected virtual void OnDragEnd(DragObject item) {
		if (_inFrame) {
			_inFrame = false;
			if (!OnDragEndInFrame(item)) {
				item.dropResult = DragObject.DropResult.DROPPED;
			}
		}
	}

	/// <summary>
	/// The player tried to drag an action that cannot be used now.
	/// </summary>
	protected virtual void OnDragWhenDisabled(DragObject item) {
		Tooltip.DismissCurrent();
	}

	/// <summary>
	/// The dragged item came over the framed object; false means the item was used up there.
	/// </summary>
	protected virtual bool OnFrameEnter(DragObject item) {
		return true;
	}

	protected virtual void OnFrameExit(DragObject item) {
		Tooltip.DismissCurrent();
	}

	/// <summary>
	/// The item was dropped on the framed object; true sends it back to the list.
	/// </summary>
	protected virtual bool OnDragEndInFrame(DragObject item) {
		return true;
	}

	/// <summary>
	/// The list of actions: its rows come from the panel's current adapter.
	/// </summary>
	private class ActionList : RecyclerListView {
		public FloatingPanel panel;

		protected override IEnumerable GetList(object obj) {
			RecyclerAdapter source = adapter;
			int count = source == null ? 0 : source.GetCount();
			for (int i = 0; i < count; i++) {
				yield return source.GetTagObject(i);
			}
		}

		protected override string GetRowPrefabName() {
			return adapter.GetRowPrefabName();
		}

		/// <summary>
		/// A new row gets the parts an action row is made of (an icon, a count badge) when its
		/// prefab lacks them; they must be there before the row's ListItem wakes.
		/// </summary>
		public override GameObject GetRow(int index) {
			GameObject row = base.GetRow(index);
			if (row.transform.parent == null && row.GetComponent<ListItem>() == null) {
				if (row.transform.Find("Icon") == null) {
					GameObject icon = new GameObject("Icon");
					icon.transform.SetParent(row.transform, false);
					icon.AddComponent<Image>();
				}
				row.GetOrAddComponent<BadgedButton>();
			}
			return row;
		}

		protected override void OnCreateRow(ListItem row, object forObject) {
		}

		/// <summary>
		/// Every row filled for the adapter can be dragged until the panel says otherwise: a reused
		/// row keeps nothing of the category it showed before.
		/// </summary>
		protected override void OnBeforePopulate(ListItem row, object forObject) {
			row.dragEnabled = true;
		}

		protected override void UpdateRow(ListItem item) {
			adapter.Bind(item);
		}

		/// <summary>
		/// The panel refreshes the actions itself.
		/// </summary>
		protected override bool UpdateSelf() {
			return false;
		}
	}
}
