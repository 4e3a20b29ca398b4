using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// List row that adds click, delayed tooltip and drag handling to a DragObject, plus a by-name
/// cache of child components.
/// </summary>
public class ListItem : DragObject
{
	private Dictionary<string, Component> _dictionary = new Dictionary<string, Component>();

#pragma warning disable 0649
	[SerializeField]
	private ButtonTransitionAnimator _buttonAnimator;
#pragma warning restore 0649

	public Action<ListItem> onClick;
	public Action<ListItem> onTooltip;
	public Action<ListItem> onDragStart;

	public ListItem() : base()
	{
		// Starts true so LazyUpdate refreshes the row unless a caller turns this off.
		updating = true; // default to true to ensure it's automatically updated if UpdateSelf is called
	}

	protected override void Awake()
	{
		base.Awake();

		badge = GetComponent<BadgedButton>();

		if (_buttonAnimator == null)
		{
			_buttonAnimator = GetComponent<ButtonTransitionAnimator>();
		}
	}

	public override void OnPointerDown(PointerEventData eventData)
	{
		base.OnPointerDown(eventData);

		// The 0.15 s delay leaves time for a swipe to cancel the tooltip before it appears.
		if (IsTrackingEvent(eventData))
		{
			// tooltip trigger in 150 ms.  this delay is necessary to allow swiping without ListItems triggering tooltips
			Invoke(RunTooltipCallback, 0.15f);
		}
	}

	protected override void OnInputEnd(int pointerId, bool canceled)
	{
		// Only the pointer that started the press may cancel its pending tooltip.
		if (pointerId == trackedPointerId)
		{
			CancelInvoke(RunTooltipCallback);
		}

		base.OnInputEnd(pointerId, canceled);
	}

	protected override void OnInputToleranceExceeded(int pointerId)
	{
		base.OnInputToleranceExceeded(pointerId);

		if (pointerId == trackedPointerId)
		{
			// User probably swiped
			CancelTooltip();
		}
	}

	public override bool OnClick(PointerEventData eventData)
	{
		// A click dismisses any pending or shown tooltip first; returns true only when a click
		// handler took it.
		CancelTooltip();

		if (onClick != null)
		{
			onClick(this);
			return true;
		}

		return false;
	}

	/// <summary>
	/// Provides a caching mechanism for the target component. Example usage: (TextMeshProUGUI)GetCachedComponent("txtSecond");
	/// </summary>
	/// <returns>The cached component.</returns>
	/// <param name="name">Name.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public T GetCachedComponent<T>(string name) where T : Component
	{
		// A cached entry of another type is ignored and the lookup runs again, overwriting it.
		if (_dictionary.ContainsKey(name) && _dictionary[name] is T)
		{
			return (T)_dictionary[name];
		}

		Transform obj = transform.Find(name);

		if (obj == null)
		{
			return null;
		}

		T component = obj.GetComponent<T>();
		// A null GetComponent result is cached too, so the next call with the same type searches
		// again.
		_dictionary[name] = component;

		return component;
	}

	/// <summary>
	/// Visits only components already cached by GetCachedComponent, not every child.
	/// </summary>
	public void GetCachedComponents<T>(Action<T> callback)
	{
		foreach (Component cmpt in _dictionary.Values)
		{
			if (cmpt is T)
			{
				callback((T)(object)cmpt);
			}
		}
	}

	/// <summary>
	/// Gets or sets the tag object for the item, typically used to persist a pointer to the actual piece of data
	/// the view object is supposed to describe
	/// </summary>
	/// <value>The tag object.</value>
	public object tagObject
	{
		get;
		set;
	}

	/// <summary>
	/// Gets or sets the tooltip anchor.  If dragging, the tooltip anchor is the dragobject instead
	/// </summary>
	/// <value>The tooltip anchor.</value>
	public RectTransform tooltipAnchor
	{
		get
		{
			return dragObject != null ? dragObject.transform as RectTransform : transform as RectTransform;
		}
	}

	public UnityEngine.UI.ScrollRect listView
	{
		private get;
		set;
	}

	public int index
	{
		get;
		set;
	}

	public bool updating
	{
		get;
		set;
	}

	public RectTransform rectTransform
	{
		get { return transform as RectTransform; }
	}

	public BadgedButton badge
	{
		get;
		private set;
	}

	protected override void OnDragStarted()
	{
		// Cancel the press animation so the row does not look pressed while it is dragged.
		if (_buttonAnimator != null)
		{
			_buttonAnimator.CancelPress();
		}
		
		base.OnDragStarted();
		
		// base.OnDragStarted may decline the drag; the list is locked and the tooltip dismissed
		// only when dragging really began.
		if (dragging)
		{
			if (listView is DragObjectList)
			{
				((DragObjectList)listView).draggable = false;
			}
			
			CancelTooltip();

			if (onDragStart != null)
			{
				onDragStart(this);
			}
		}
	}

	protected override void OnDragEnd(int pointerId, bool canceled)
	{
		base.OnDragEnd(pointerId, canceled);

		// Unlocks the list's own dragging once this row's drag ends.
		if (listView != null && listView is DragObjectList)
		{
			((DragObjectList)listView).draggable = true;
		}
	}

	public override void Dispose()
	{
		CancelTooltip();
		base.Dispose();
		// Callbacks and tag are cleared so a pooled row keeps no link to its former data or
		// handlers.
		onClick = null;
		onTooltip = null;
		onDragStart = null;
		tagObject = null;
	}

	private void RunTooltipCallback()
	{
		if (onTooltip != null)
		{
			onTooltip(this);
		}
	}

	public void CancelTooltip()
	{
		CancelInvoke(RunTooltipCallback);
		// Dismisses whatever tooltip is current, not only one opened by this row.
		Tooltip.DismissCurrent();
	}
}
