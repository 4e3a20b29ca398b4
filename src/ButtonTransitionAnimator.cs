/*
 * Animates the scale of a UI object under pointer input: a press scales it to 0.8 or 1.2, a
 * release over the object overshoots the other way and then returns to 1, and leaving the object
 * returns it to 1 directly. At most one TransformInterpolator is kept, and every new animation
 * first cancels the running one through CancelTransition. An optional pulse restarts on enable and
 * when a press ends, but only while the Button, if any, is interactable. With bubblePointerEvents
 * set, each pointer event is also sent up the parent hierarchy.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public partial class ButtonTransitionAnimator : MonoBehaviour, IPointerDownHandler, IPointerExitHandler, IPointerUpHandler, IPointerClickHandler
{
	public enum Animation { 
		BounceDown,
		BounceUp
	};

	public Button button {
		get { return _button; }
	}

	void Awake() {
		if (_button == null) {
			_button = GetComponent<Button> ();
		}
		if (_button != null) {
			// Turned on whenever a Button is found, so handlers on the parents still see the
			// pointer events this component receives.
			bubblePointerEvents = true;
		}
	}

	void OnEnable()
	{
		CancelTransition ();
		transform.localScale = Vector3.one;
		TryRestartPulse();
	}

	void OnDisable()
	{
        CancelTransition(false);
    }

	public void OnPointerDown(PointerEventData eventData)
	{
		if (canAnimate) {
			Press ();
			OnPointerOnObject (true);
		}
		if (bubblePointerEvents && eventData != null) {
			// Bubbling uses transform.parent without a check, so the object needs a parent.
			ExecuteEvents.ExecuteHierarchy(transform.parent.gameObject, eventData, ExecuteEvents.pointerDownHandler);
		}
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		// Only a press still over the object is undone on exit; the flag is cleared either way.
		if (_pointerOnObject) {
			CancelPress ();
		}
		OnPointerOnObject (false);
		if (bubblePointerEvents && eventData != null) {
			ExecuteEvents.ExecuteHierarchy(transform.parent.gameObject, eventData, ExecuteEvents.pointerExitHandler);
		}
	}

	public void OnPointerClick(PointerEventData eventData) {
		if (bubblePointerEvents) {
			ExecuteEvents.ExecuteHierarchy(transform.parent.gameObject, eventData, ExecuteEvents.pointerClickHandler);
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if (_pointerOnObject) {
			// A release after the pointer has left plays no bounce, since OnPointerExit already
			// took the scale back.
			Bounce ();
		}
		OnPointerOnObject (false);
		if (bubblePointerEvents && eventData != null) {
			ExecuteEvents.ExecuteHierarchy(transform.parent.gameObject, eventData, ExecuteEvents.pointerUpHandler);
		}
	}

	private void OnPointerOnObject(bool onObject) {
		// The pulse restarts only on the change from on the object to off it, that is when a press
		// ends by release or exit.
		if (_pointerOnObject && !onObject) {
			TryRestartPulse ();
		}
		_pointerOnObject = onObject;
	}

	public void SetPulseEnabled(bool enabled)
	{
        // Setting the current value again does nothing, so the pulse is not restarted.
        if (_pulsating == enabled) return;
		_pulsating = enabled;
		if (_pulseGraphic != null)
			_pulseGraphic.gameObject.SetActive(enabled);
		if (enabled)
		{
			TryRestartPulse();
		}
		else
		{
			CancelPress();
		}
	}

	private void TryRestartPulse() {
		if (_pulsating) {
			if (canAnimate) {
				CancelTransition ();
				Pulse ();
			} else {
				// If the Button is not interactable the pulse is turned off and stays off until
				// SetPulseEnabled(true) is called again.
				_pulsating = false;
			}
		}
	}

	private void Press()
	{
		CancelTransition ();
		_currentTransition = new TransformInterpolator (transform, new DecelerateInterpolator (2), 0.2f);
		// Example: with BounceDown and _animationScale 1 a press scales to 0.8, the release in
		// Bounce to 1.1 and CancelPress back to 1; BounceUp gives 1.2 then 0.9, and an
		// _animationScale of 1.5 turns the 0.8 into 1.2.
		var scaleAmount = (_animation == Animation.BounceDown ? 0.8f : 1.2f) * _animationScale;
		_currentTransition.TransformScale (Vector3.one * scaleAmount, 0);
	}

	public void CancelPress() {
		CancelTransition ();
		_currentTransition = new TransformInterpolator (transform, new DecelerateInterpolator (2), 0.1f);
        _currentTransition.TransformScale(Vector3.one, 0);
	}

	private void Bounce() {
		CancelTransition ();
		_currentTransition = new TransformInterpolator (transform, new DecelerateInterpolator (2), 0.1f);
		// Chained so the overshoot settles back to scale one when it ends.
		_currentTransition.onTransformationEnd = CancelPress;
		var scaleAmount = (_animation == Animation.BounceDown ? 1.1f : 0.9f) * _animationScale;
		_currentTransition.TransformScale (Vector3.one * scaleAmount, 0);
	}

    private void BackFromPulse()
    {
        _currentTransition = new TransformInterpolator(transform, new DecelerateInterpolator(2), 1.5f);
        if (_pulseGraphic != null)
        {
            _currentTransition.onTransformationStep = (progress) =>
            {
                _pulseGraphic.SetAlpha(1 - progress);
            };
        }
        _currentTransition.onTransformationEnd = Pulse;
        _currentTransition.TransformScale(Vector3.one, 0);
    }

    private void CancelTransition(bool anotherKicksIn = true)
    {
        if (_currentTransition != null)
        {
            // Cleared first so that ending the old transition cannot start its chained follow-up,
            // such as Bounce's CancelPress or BackFromPulse's Pulse.
            _currentTransition.onTransformationEnd = null;
            if (anotherKicksIn)
            {
                _currentTransition.Stop();
            }
            else
            {
                _currentTransition.Finish();
            }
                
        }
        if (_pulseGraphic != null)
        {
            // Every cancel also hides the pulse graphic by setting its alpha to 0.
            _pulseGraphic.SetAlpha(0);
        }
    }

    public bool canAnimate
    {
        get
        {
            // either does not have a button or has button that is interactable
            return _button == null || _button.interactable;
        }
    }

    private TransformInterpolator _currentTransition;

	private bool _pointerOnObject;

	private bool _pulsating;

	[SerializeField]
	private float _animationScale = 1;

	[SerializeField]
	private Animation _animation;

	[SerializeField]
	private Button _button;

	[SerializeField]
	private Graphic _pulseGraphic;

	public bool bubblePointerEvents = false;
}
