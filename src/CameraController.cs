using System;
using UnityEngine;

/// <summary>
/// Moves the farm camera: it looks at a point on the ground from a fixed angle, follows a moving
/// target, frames an object in the part of the screen a panel leaves free and zooms. The look-at
/// point stays inside areaBounds. Zoom is the camera's orthographic size; onZoomChanged tells the
/// sound of the environment about it. A one-finger drag on the map, begun over no UI, moves the
/// look-at point and stops following; a Follow (an object's drag) ends it.
/// </summary>
public class CameraController : MonoBehaviour
{
	public enum State
	{
		IDLE,
		FOLLOW,
		LOCKED
	}

	private const float MIN_ZOOM = 3f;
	private const float MAX_ZOOM = 20f;
	private const float WELCOME_ZOOM = 6f;
	private const float WELCOME_ZOOM_TIME = 2f;

	private static CameraController _instance;
	private static bool _enabled = true;

	/// <summary>
	/// The part of the ground (x, z) the camera may look at.
	/// </summary>
	[SerializeField]
	private Rect _areaBounds = new Rect(-60f, -60f, 120f, 120f);

	[SerializeField]
	private float _zoom = 10f;

	/// <summary>
	/// Occurs when the zoom changes; the argument is the new zoom.
	/// </summary>
	public event Action<float> onZoomChanged = delegate { };

	private Camera _camera;
	private State _state = State.IDLE;
	private Vector3 _lookAt;
	private Vector3 _offset;
	private Func<Vector3> _followTarget;
	private float _moveTime;
	private float _zoomFrom;
	private float _zoomTo;
	private float _zoomTime;
	private float _zoomElapsed;
	private Vector3 _defaultLookAt;
	private float _defaultZoom;
	private bool _dragArmed;
	private bool _dragging;
	private Vector3 _dragDownPosition;
	private Vector3 _dragGroundPoint;

	public static CameraController instance
	{
		get { return _instance; }
	}

	/// <summary>
	/// Lets or stops the player move the camera.
	/// </summary>
	public static void Enable(bool enabled)
	{
		_enabled = enabled;
		if (_instance != null)
		{
			_instance.enabled = enabled;
		}
	}

	public State state
	{
		get { return _state; }
	}

	public Rect areaBounds
	{
		get { return _areaBounds; }
	}

	public float zoom
	{
		get { return _zoom; }
	}

	void Awake()
	{
		_instance = this;
		enabled = _enabled;
		_camera = GetComponent<Camera>();
		// The look-at point is where the camera's view meets the ground.
		Vector3 forward = transform.forward;
		float distance = Mathf.Abs(forward.y) > 0.001f ? -transform.position.y / forward.y : 10f;
		_lookAt = transform.position + forward * distance;
		_offset = transform.position - _lookAt;
		_zoomFrom = _zoomTo = _zoom;
		SetCurrentAsDefault();
	}

	void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}

	void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			_dragArmed = Input.touchCount < 2 && Utils.PointToGround(Input.mousePosition, out _dragGroundPoint);
			_dragging = false;
			_dragDownPosition = Input.mousePosition;
		}
		else if (!Input.GetMouseButton(0) || Input.touchCount > 1)
		{
			_dragArmed = false;
		}
		else if (_dragArmed && (_dragging || Vector3.Distance(_dragDownPosition, Input.mousePosition) >= Utils.GetTouchSlopTolerance()))
		{
			// Past the touch slop the drag takes the camera, unless the finger went down on the UI
			// (known by then, whichever of the camera and the input module updates first): the
			// ground point the finger went down on stays under it.
			if (!_dragging)
			{
				if (UIController.HasUIInput())
				{
					_dragArmed = false;
					return;
				}
				StopFollowing();
				_dragging = true;
			}
			Vector3 groundPoint;
			if (Utils.PointToGround(Input.mousePosition, out groundPoint))
			{
				_lookAt = ClampToArea(_lookAt + _dragGroundPoint - groundPoint);
			}
		}
	}

	void LateUpdate()
	{
		if ((_state == State.FOLLOW || _state == State.LOCKED) && _followTarget != null)
		{
			Vector3 target = _followTarget();
			float t = _moveTime > 0f ? Mathf.Clamp01(Time.deltaTime / _moveTime) : 1f;
			_lookAt = Vector3.Lerp(_lookAt, ClampToArea(target), t);
		}

		if (_zoomElapsed < _zoomTime)
		{
			_zoomElapsed += Time.deltaTime;
			SetZoom(Mathf.Lerp(_zoomFrom, _zoomTo, Mathf.Clamp01(_zoomElapsed / _zoomTime)));
		}

		transform.position = _lookAt + _offset;
	}

	private Vector3 ClampToArea(Vector3 point)
	{
		point.x = Mathf.Clamp(point.x, _areaBounds.xMin, _areaBounds.xMax);
		point.z = Mathf.Clamp(point.z, _areaBounds.yMin, _areaBounds.yMax);
		point.y = 0f;
		return point;
	}

	private void SetZoom(float zoom)
	{
		_zoom = Mathf.Clamp(zoom, MIN_ZOOM, MAX_ZOOM);
		if (_camera != null)
		{
			_camera.orthographicSize = _zoom;
		}
		onZoomChanged(_zoom);
	}

	/// <summary>
	/// Follows the target; instant jumps to it, else the camera catches up in focusTime seconds.
	/// </summary>
	public void Follow(Func<Vector3> target, bool instant, float focusTime)
	{
		_dragArmed = false;
		_followTarget = target;
		_moveTime = instant ? 0f : focusTime;
		_state = State.FOLLOW;
		if (instant)
		{
			_lookAt = ClampToArea(target());
		}
	}

	public void StopFollowing()
	{
		_followTarget = null;
		_state = State.IDLE;
	}

	/// <summary>
	/// Looks at the point at once.
	/// </summary>
	public void SetLookAt(Vector3 point)
	{
		StopFollowing();
		_lookAt = ClampToArea(point);
	}

	/// <summary>
	/// Zooms to the value over the seconds.
	/// </summary>
	public void ZoomTo(float zoom, float time)
	{
		_zoomFrom = _zoom;
		_zoomTo = zoom;
		_zoomTime = Mathf.Max(time, 0.0001f);
		_zoomElapsed = 0f;
	}

	/// <summary>
	/// The first look at the farm: a slow zoom in.
	/// </summary>
	public void WelcomeZoom()
	{
		ZoomTo(WELCOME_ZOOM, WELCOME_ZOOM_TIME);
	}

	/// <summary>
	/// Looks at the object.
	/// </summary>
	public void FocusOnTarget(GameObject target)
	{
		Follow(() => target.transform.position, false, 1f);
	}

	/// <summary>
	/// Frames the bounds in the free part of the screen, from the offset point, over the seconds.
	/// Returns where the camera looked and its zoom before, to go back later.
	/// </summary>
	public Pair<Vector3, float> FocusOnTarget(Bounds bounds, Vector3 offset, Rect screenFreeSpace, float time)
	{
		Pair<Vector3, float> before = new Pair<Vector3, float>(_lookAt, _zoom);
		// The free part of the screen holds the bounds: the zoom grows as that part shrinks.
		float share = screenFreeSpace.height > 0f ? Mathf.Clamp01(screenFreeSpace.height / Screen.height) : 1f;
		float size = Mathf.Max(bounds.size.x, bounds.size.y, bounds.size.z);
		ZoomTo(size / Mathf.Max(share, 0.1f), time);
		Follow(() => offset, false, time);
		return before;
	}

	/// <summary>
	/// Keeps the object in the free part of the screen until the camera is moved elsewhere.
	/// </summary>
	public void LockOnTarget(GameObject target, Rect screenFreeSpace)
	{
		// The screen centre of the free part is where the object should appear: the look-at point
		// moves by the gap between that and the screen centre, measured on the ground.
		Vector3 shift = Vector3.zero;
		if (_camera != null && screenFreeSpace.width > 0f)
		{
			Vector3 centre = Utils.PointToGround(new Vector3(Screen.width / 2f, Screen.height / 2f));
			Vector3 freeCentre = Utils.PointToGround(new Vector3(screenFreeSpace.center.x, screenFreeSpace.center.y));
			shift = centre - freeCentre;
		}
		Follow(() => target.transform.position + shift, false, 1f);
		_state = State.LOCKED;
	}

	/// <summary>
	/// Remembers the current view as the one RestoreDefault goes back to.
	/// </summary>
	public void SetCurrentAsDefault()
	{
		_defaultLookAt = _lookAt;
		_defaultZoom = _zoom;
	}

	public void RestoreDefault()
	{
		SetLookAt(_defaultLookAt);
		ZoomTo(_defaultZoom, 0f);
	}
}
