using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of every panel. UIController creates a panel from its prefab and calls Show; the panel
/// shown last is Panel.current. A panel shown with a parent keeps the parent open (hidden unless
/// hideParent is false) and gives it back when it is dismissed; any other panel on screen is
/// dismissed first, unless it cannot be replaced, in which case the new panel waits for it.
/// </summary>
public abstract class Panel : View {
	private static Panel _current;

	/// <summary>
	/// Panels that wait for the panel on screen to go.
	/// </summary>
	private static readonly List<Action> _waiting = new List<Action>();

	/// <summary>
	/// The prefab path the panel was created from; UIController sets it.
	/// </summary>
	public string panelName;

	/// <summary>
	/// A tap outside the panel dismisses it.
	/// </summary>
	public bool dismissOutside = true;

	protected Panel _parent;
	protected Text _title;
	protected Button _closeButton;

	private bool _showing;
	private bool _hidden;
	private bool _hideParent;
	private bool _dimmed;
	private bool _dismissWithParent;
	private bool _priority;

	private readonly List<Action<Panel>> _dismissListeners = new List<Action<Panel>>();
	private readonly List<Action<Panel>> _showListeners = new List<Action<Panel>>();

	public static Panel current {
		get { return _current; }
	}

	/// <summary>
	/// True when the panel on screen is a T.
	/// </summary>
	public static bool IsShowing<T>() where T : Panel {
		return _current != null && _current is T && _current.IsShowing();
	}

	/// <summary>
	/// Dismisses the panel on screen; with dismissParents, also every panel it was opened from.
	/// </summary>
	public static void DismissCurrent(bool dismissParents) {
		if (_current == null) {
			return;
		}
		Panel panel = _current;
		panel._dismissWithParent = dismissParents;
		panel.Dismiss();
	}

	/// <summary>
	/// The game reloads its scene, so the panels of the old one are forgotten.
	/// </summary>
	public static void OnReloadGame() {
		_current = null;
		_waiting.Clear();
	}

	protected virtual void Awake() {
		_title = FindOrCreate<Text>("Title");
		_closeButton = FindOrCreate<Button>("CloseButton");
		_closeButton.onClick.SetListener(Dismiss);
	}

	/// <summary>
	/// Called by UIController right after the panel is created or taken from the pool, before the
	/// caller sets it up; listeners left from an earlier use are dropped here.
	/// </summary>
	public virtual void OnBeforeShow() {
		_dismissListeners.Clear();
		_showListeners.Clear();
		_priority = false;
		_dismissWithParent = false;
	}

	public Panel Show(object obj = null, Panel parent = null, bool hideParent = true, bool dimmed = false) {
		if (_showing) {
			// Already on screen: only the content changes.
			Recreate(obj);
			return this;
		}

		Panel top = _current;
		if (!IsBesideOthers() && top != null && top != this && top != parent && top.IsShowing()) {
			if (!top.CanReplace(this) || (IsInterruptingPanel() && !IsPriorityPanel())) {
				_waiting.Add(() => Show(obj, parent, hideParent, dimmed));
				return this;
			}
			DismissCurrent(true);
		}

		_parent = parent;
		_hideParent = parent != null && hideParent;
		_dimmed = dimmed;
		_showing = true;
		_hidden = false;
		if (!IsBesideOthers()) {
			_current = this;
		}

		if (_hideParent) {
			parent.SetHidden(true);
		}
		if (dimmed) {
			UIController.instance.SetDimmedBackground(true, GetCanvas());
		}

		InputModule.onInputStart -= OnInputStart;
		InputModule.onInputStart += OnInputStart;

		Show(obj, GetCanvas().transform);
		transform.SetAsLastSibling();

		foreach (Action<Panel> listener in _showListeners.ToArray()) {
			listener(this);
		}
		return this;
	}

	public void Dismiss() {
		if (!_showing) {
			return;
		}
		_showing = false;
		InputModule.onInputStart -= OnInputStart;

		OnDismiss();

		if (_dimmed) {
			UIController.instance.SetDimmedBackground(false, GetCanvas());
			_dimmed = false;
		}

		Action<Panel>[] listeners = _dismissListeners.ToArray();
		_dismissListeners.Clear();
		_showListeners.Clear();
		foreach (Action<Panel> listener in listeners) {
			listener(this);
		}

		gameObject.SetActive(false);

		Panel parent = _parent;
		_parent = null;
		if (_current == this) {
			_current = parent != null && parent._showing ? parent : null;
		}
		if (parent != null) {
			if (_dismissWithParent) {
				parent._dismissWithParent = true;
				parent.Dismiss();
			} else if (_hideParent) {
				parent.SetHidden(false);
			}
		}
		_dismissWithParent = false;

		ObjectPool.Dispose(gameObject);

		ShowWaitingPanel();
	}

	private static void ShowWaitingPanel() {
		if (_waiting.Count > 0 && (_current == null || !_current.IsShowing())) {
			Action show = _waiting[0];
			_waiting.RemoveAt(0);
			show();
		}
	}

	private void SetHidden(bool hidden) {
		if (_hidden == hidden) {
			return;
		}
		_hidden = hidden;
		gameObject.SetActive(!hidden);
		if (!hidden) {
			_current = this;
		}
		OnHidden(hidden);
	}

	/// <summary>
	/// Called when a child panel hides this one or gives it back.
	/// </summary>
	protected virtual void OnHidden(bool hidden) {
		// A tooltip belongs to the panel on screen.
		if (hidden) {
			Tooltip.DismissCurrent();
		}
	}

	/// <summary>
	/// Called at the start of Dismiss, before the dismiss listeners.
	/// </summary>
	protected virtual void OnDismiss() {
		Tooltip.DismissCurrent();
	}

	/// <summary>
	/// Fills the panel again from the object it shows.
	/// </summary>
	public void Refresh() {
		Refresh(_object);
	}

	public virtual void Refresh(object obj) {
		Recreate(obj);
	}

	/// <summary>
	/// A panel counts as showing from Show to Dismiss, also while a child panel hides it.
	/// </summary>
	public override bool IsShowing() {
		return _showing;
	}

	public Panel SetTitle(string title) {
		_title.text = title;
		return this;
	}

	public Panel AddDismissListener(Action<Panel> listener) {
		_dismissListeners.Add(listener);
		return this;
	}

	public Panel AddOnShowListener(Action<Panel> listener) {
		_showListeners.Add(listener);
		return this;
	}

	public Panel SetPriorityPanel(bool priority) {
		_priority = priority;
		return this;
	}

	/// <summary>
	/// Priority panels stay when the game loads a state, and only another priority panel replaces
	/// them.
	/// </summary>
	public virtual bool IsPriorityPanel() {
		return _priority;
	}

	public virtual bool CanReplace(Panel panel) {
		return !IsPriorityPanel() || panel.IsPriorityPanel();
	}

	/// <summary>
	/// A panel that the game opens by itself; it waits while another panel is on screen.
	/// </summary>
	public virtual bool IsInterruptingPanel() {
		return false;
	}

	/// <summary>
	/// A panel shown beside the others (a bubble over a character): it neither replaces the panel on
	/// screen nor becomes Panel.current.
	/// </summary>
	protected virtual bool IsBesideOthers() {
		return false;
	}

	/// <summary>
	/// Whether moving the camera closes the panel.
	/// </summary>
	protected virtual bool DismissOnCameraMove() {
		return true;
	}

	/// <summary>
	/// With dismissWithParent the panel it was opened from is dismissed together with it.
	/// </summary>
	public void SetDismissWithParent(bool dismissWithParent) {
		_dismissWithParent = dismissWithParent;
	}

	/// <summary>
	/// The object the panel shows.
	/// </summary>
	public object contextObject {
		get { return _object; }
	}

	protected virtual Canvas GetCanvas() {
		return UIController.canvas;
	}

	/// <summary>
	/// The part of the screen left free beside the panel, in pixels.
	/// </summary>
	public Rect GetScreenFreeSpace() {
		RectTransform rect = transform as RectTransform;
		float width = rect == null ? 0 : rect.rect.width * GetCanvas().scaleFactor;
		return new Rect(0, 0, Mathf.Max(0, Screen.width - width), Screen.height);
	}

	/// <summary>
	/// Whether the pointer is over the panel, or with checkParents over a panel it was opened from.
	/// </summary>
	public bool HasPointer(bool checkParents) {
		RectTransform rect = transform as RectTransform;
		if (rect != null && gameObject.activeInHierarchy && UIController.IsPointerOnPanel(rect)) {
			return true;
		}
		return checkParents && _parent != null && _parent.HasPointer(true);
	}

	private void OnInputStart(int pointerId) {
		if (dismissOutside && _current == this && !HasPointer(false)) {
			Dismiss();
		}
	}
}
