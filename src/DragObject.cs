using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A user interface item that can be dragged out of its list: pressed and moved beyond
/// INPUT_TOLERANCE pixels, it makes a copy of itself (dragObject) that follows the pointer until
/// the pointer is lifted. Whoever takes the drop sets dropResult.
/// </summary>
public class DragObject : Handler, IPointerDownHandler, IPointerClickHandler
{
	public enum DropResult
	{
		NONE,
		DROPPED,
		CANCELED
	}

	private const float INPUT_TOLERANCE = 20f;
	private const int NO_POINTER = int.MinValue;

	private int _trackedPointerId = NO_POINTER;
	private Vector2 _pressPosition;
	private bool _toleranceExceeded;
	private bool _dragging;
	private GameObject _dragObject;

	/// <summary>
	/// Whether the item may be dragged.
	/// </summary>
	public bool dragEnabled = true;

	/// <summary>
	/// What became of the last drop.
	/// </summary>
	public DropResult dropResult;

	public DragObject()
	{
	}

	/// <summary>
	/// True while the item is being dragged.
	/// </summary>
	public bool dragging
	{
		get { return _dragging; }
	}

	/// <summary>
	/// The copy that follows the pointer while dragging.
	/// </summary>
	public GameObject dragObject
	{
		get { return _dragObject; }
	}

	/// <summary>
	/// The world rectangle of the dragged copy (of the item when not dragging).
	/// </summary>
	public Rect worldRect
	{
		get
		{
			RectTransform rt = (_dragObject != null ? _dragObject.transform : transform) as RectTransform;
			if (rt == null)
			{
				return new Rect(transform.position, Vector2.zero);
			}
			Vector3[] corners = new Vector3[4];
			rt.GetWorldCorners(corners);
			return Rect.MinMaxRect(corners[0].x, corners[0].y, corners[2].x, corners[2].y);
		}
	}

	/// <summary>
	/// The pointer that pressed the item, while it is down.
	/// </summary>
	public int trackedPointerId
	{
		get { return _trackedPointerId; }
	}

	protected virtual void Awake()
	{
	}

	protected virtual void OnDestroy()
	{
		InputModule.onInputEnd -= OnInputEnd;
	}

	/// <summary>
	/// True when the event comes from the pointer this item follows.
	/// </summary>
	protected bool IsTrackingEvent(PointerEventData eventData)
	{
		return eventData != null && eventData.pointerId == _trackedPointerId;
	}

	public virtual void OnPointerDown(PointerEventData eventData)
	{
		if (_trackedPointerId != NO_POINTER)
		{
			return;
		}
		_trackedPointerId = eventData.pointerId;
		_pressPosition = eventData.position;
		_toleranceExceeded = false;
		InputModule.onInputEnd -= OnInputEnd;
		InputModule.onInputEnd += OnInputEnd;
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (!_toleranceExceeded)
		{
			OnClick(eventData);
		}
	}

	/// <summary>
	/// A tap on the item. Returns true when it was handled.
	/// </summary>
	public virtual bool OnClick(PointerEventData eventData)
	{
		return false;
	}

	void Update()
	{
		if (_trackedPointerId == NO_POINTER)
		{
			return;
		}
		Vector2 position = InputModule.GetPosition(_trackedPointerId);
		if (!_toleranceExceeded && (position - _pressPosition).magnitude > INPUT_TOLERANCE)
		{
			_toleranceExceeded = true;
			OnInputToleranceExceeded(_trackedPointerId);
			if (dragEnabled)
			{
				OnDragStarted();
			}
		}
		if (_dragging && _dragObject != null)
		{
			_dragObject.transform.position = position;
		}
	}

	/// <summary>
	/// The pointer moved too far for a tap.
	/// </summary>
	protected virtual void OnInputToleranceExceeded(int pointerId)
	{
	}

	/// <summary>
	/// Starts the drag: a copy of the item follows the pointer on the top canvas.
	/// </summary>
	protected virtual void OnDragStarted()
	{
		dropResult = DropResult.NONE;
		_dragging = true;
		_dragObject = Instantiate(gameObject);
		_dragObject.transform.SetParent(transform.root, true);
		Destroy(_dragObject.GetComponent<DragObject>());
	}

	/// <summary>
	/// The pointer this item follows went up or was canceled.
	/// </summary>
	protected virtual void OnInputEnd(int pointerId, bool canceled)
	{
		if (pointerId != _trackedPointerId)
		{
			return;
		}
		InputModule.onInputEnd -= OnInputEnd;
		if (_dragging)
		{
			OnDragEnd(pointerId, canceled);
		}
		_trackedPointerId = NO_POINTER;
	}

	/// <summary>
	/// Ends the drag and removes the copy.
	/// </summary>
	protected virtual void OnDragEnd(int pointerId, bool canceled)
	{
		_dragging = false;
		if (canceled && dropResult == DropResult.NONE)
		{
			dropResult = DropResult.CANCELED;
		}
		if (_dragObject != null)
		{
			Destroy(_dragObject);
			_dragObject = null;
		}
	}

	/// <summary>
	/// Gives the item back to the pool.
	/// </summary>
	public virtual void Dispose()
	{
		InputModule.onInputEnd -= OnInputEnd;
		_trackedPointerId = NO_POINTER;
		_dragging = false;
		if (_dragObject != null)
		{
			Destroy(_dragObject);
			_dragObject = null;
		}
		ObjectPool.Dispose(gameObject, 0f);
	}
}
