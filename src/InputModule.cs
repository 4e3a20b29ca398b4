using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Watches the touches (or the mouse, as pointer -1) every frame and tells the game when a pointer
/// goes down or up, when the back key is pressed and when the device turns.
/// </summary>
public class InputModule : MonoBehaviour
{
	private const int MOUSE_POINTER_ID = -1;

	public static InputModule instance { get; private set; }

	/// <summary>
	/// A pointer went down; the argument is its id.
	/// </summary>
	public static event Action<int> onInputStart = delegate { };

	/// <summary>
	/// A pointer went up; the arguments are its id and whether the touch was canceled.
	/// </summary>
	public static event Action<int, bool> onInputEnd = delegate { };

	/// <summary>
	/// The back key (escape) was pressed.
	/// </summary>
	public static event Action onBackPressed = delegate { };

	/// <summary>
	/// The device turned to a new orientation.
	/// </summary>
	public static event Action<DeviceOrientation> onOrientationChange = delegate { };

	private static DeviceOrientation _orientation = DeviceOrientation.LandscapeLeft;
	private static readonly Dictionary<int, Vector2> _positions = new Dictionary<int, Vector2>();
	private static readonly HashSet<int> _released = new HashSet<int>();

	/// <summary>
	/// The last known orientation of the device.
	/// </summary>
	public static DeviceOrientation orientation
	{
		get { return _orientation; }
	}

	/// <summary>
	/// True in the frame in which the pointer went up, and for a pointer that is not down.
	/// </summary>
	public static bool GetInputUp(int pointerId)
	{
		return _released.Contains(pointerId) || !_positions.ContainsKey(pointerId);
	}

	/// <summary>
	/// The screen position of the pointer, or its last position once it went up.
	/// </summary>
	public static Vector2 GetPosition(int pointerId)
	{
		Vector2 position;
		return _positions.TryGetValue(pointerId, out position) ? position : Vector2.zero;
	}

	/// <summary>
	/// True while any pointer is down.
	/// </summary>
	public bool HasInput()
	{
		return _positions.Count > _released.Count;
	}

	/// <summary>
	/// True while a pointer is down over the user interface.
	/// </summary>
	public bool HasUIInput()
	{
		if (EventSystem.current == null)
		{
			return false;
		}
		foreach (int pointerId in _positions.Keys)
		{
			if (!_released.Contains(pointerId) && EventSystem.current.IsPointerOverGameObject(pointerId))
			{
				return true;
			}
		}
		return false;
	}

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	void Update()
	{
		// Pointers that went up last frame are gone now.
		foreach (int pointerId in _released)
		{
			_positions.Remove(pointerId);
		}
		_released.Clear();

		if (Input.touchCount > 0)
		{
			for (int i = 0; i < Input.touchCount; i++)
			{
				Touch touch = Input.GetTouch(i);
				_positions[touch.fingerId] = touch.position;
				switch (touch.phase)
				{
					case TouchPhase.Began:
						onInputStart(touch.fingerId);
						break;
					case TouchPhase.Ended:
					case TouchPhase.Canceled:
						_released.Add(touch.fingerId);
						onInputEnd(touch.fingerId, touch.phase == TouchPhase.Canceled);
						break;
				}
			}
		}
		else
		{
			if (Input.GetMouseButtonDown(0))
			{
				_positions[MOUSE_POINTER_ID] = Input.mousePosition;
				onInputStart(MOUSE_POINTER_ID);
			}
			else if (_positions.ContainsKey(MOUSE_POINTER_ID))
			{
				_positions[MOUSE_POINTER_ID] = Input.mousePosition;
				if (Input.GetMouseButtonUp(0))
				{
					_released.Add(MOUSE_POINTER_ID);
					onInputEnd(MOUSE_POINTER_ID, false);
				}
			}
		}

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			onBackPressed();
		}

		DeviceOrientation deviceOrientation = Input.deviceOrientation;
		if (deviceOrientation != _orientation && (deviceOrientation == DeviceOrientation.LandscapeLeft || deviceOrientation == DeviceOrientation.LandscapeRight))
		{
			_orientation = deviceOrientation;
			onOrientationChange(_orientation);
		}
	}
}
