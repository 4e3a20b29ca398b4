using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A game object the player can tap or touch and hold. A tap calls OnClick; holding the pointer
/// down first calls OnBeforeLongClick (after LONG_CLICK_HINT_DELAY) and then OnLongClick (after
/// LONG_CLICK_DELAY). A long click that was taken swallows the tap that ends it.
/// </summary>
public class ClickableComponent : LazyMonoBehaviour, IPointerDownHandler, IPointerClickHandler
{
	private const float LONG_CLICK_HINT_DELAY = 0.3f;
	private const float LONG_CLICK_DELAY = 0.8f;

	/// <summary>
	/// The pointer that pressed a clickable object last, or that took over a drag.
	/// </summary>
	protected static int _currentPointerId = int.MinValue;

	private bool _interactable = true;
	private Coroutine _longClickDetection;
	private bool _longClickTaken;
	private bool _tracking;

	/// <summary>
	/// Whether the object reacts to the player's taps.
	/// </summary>
	public virtual bool interactable
	{
		get { return _interactable; }
		set { _interactable = value; }
	}

	/// <summary>
	/// Objects that answer true keep their interactable state on a read-only (visited) farm.
	/// </summary>
	public virtual bool IsInteractableInReadOnlyMode()
	{
		return false;
	}

	/// <summary>
	/// Called when the object is tapped. Returns true when the tap was consumed.
	/// </summary>
	public virtual bool OnClick(PointerEventData eventData)
	{
		return false;
	}

	/// <summary>
	/// Called when the pointer has been held on the object. Returns true when the long click was
	/// taken, which swallows the tap that ends it.
	/// </summary>
	public virtual bool OnLongClick(PointerEventData eventData)
	{
		return false;
	}

	/// <summary>
	/// Called a moment before the long click, while the pointer is still held down.
	/// </summary>
	protected virtual void OnBeforeLongClick()
	{
	}

	/// <summary>
	/// Called when the pointer is lifted before the long click came.
	/// </summary>
	protected virtual void OnCancelLongClick()
	{
	}

	/// <summary>
	/// Called when a pointer that was pressed on the object is lifted or canceled.
	/// </summary>
	protected virtual void OnInputEnd(int pointerId, bool canceled)
	{
		if (pointerId != _currentPointerId)
		{
			return;
		}

		if (_longClickDetection != null)
		{
			StopCoroutine(_longClickDetection);
			_longClickDetection = null;
			OnCancelLongClick();
		}
		StopTracking();
	}

	/// <summary>
	/// True between the press and the long click.
	/// </summary>
	protected bool isDetectingLongClick
	{
		get { return _longClickDetection != null; }
	}

	/// <summary>
	/// The pointer this object follows.
	/// </summary>
	protected int trackedPointerId
	{
		get { return _currentPointerId; }
	}

	/// <summary>
	/// The screen position of the followed pointer.
	/// </summary>
	protected Vector3 trackedPosition
	{
		get { return InputModule.GetPosition(_currentPointerId); }
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (!interactable)
		{
			return;
		}

		_currentPointerId = eventData.pointerId;
		_longClickTaken = false;
		if (!_tracking)
		{
			_tracking = true;
			InputModule.onInputEnd += OnInputEnd;
		}
		if (_longClickDetection != null)
		{
			StopCoroutine(_longClickDetection);
		}
		_longClickDetection = StartCoroutine(DetectLongClick(eventData));
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (interactable && !_longClickTaken)
		{
			OnClick(eventData);
		}
		_longClickTaken = false;
	}

	private IEnumerator DetectLongClick(PointerEventData eventData)
	{
		yield return new WaitForSeconds(LONG_CLICK_HINT_DELAY);
		OnBeforeLongClick();
		yield return new WaitForSeconds(LONG_CLICK_DELAY - LONG_CLICK_HINT_DELAY);
		_longClickDetection = null;
		_longClickTaken = OnLongClick(eventData);
	}

	private void StopTracking()
	{
		if (_tracking)
		{
			_tracking = false;
			InputModule.onInputEnd -= OnInputEnd;
		}
	}

	protected override void OnDestroy()
	{
		StopTracking();
		base.OnDestroy();
	}
}
