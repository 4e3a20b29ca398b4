// Stand-in of the Unity engine: Input, touches, mouse and keys; the touches are those the host or a test hands to Headless (TouchDown/TouchMove/TouchUp), and the mouse follows the first finger as Unity's touch-simulated mouse does.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public static class Input {

		/// <summary>A finger handed to Headless: where it is now, and what the frames have seen of it.</summary>
		private class Finger {
			public int id;
			public Vector2 position;
			public Vector2 reportedPosition;
			public bool reported;
			public bool up;
		}

		private static readonly List<Finger> _fingers = new List<Finger>();
		private static Touch[] _touches = new Touch[0];
		private static Vector2 _mousePosition;
		private static bool _mouseDown, _mouseHeld, _mouseUp;

		/// <summary>The device lies in landscape, as the game is played.</summary>
		public static DeviceOrientation deviceOrientation {
			get { return DeviceOrientation.LandscapeLeft; }
		}

		public static int touchCount {
			get { return _touches.Length; }
		}

		public static Touch[] touches {
			get { return (Touch[])_touches.Clone(); }
		}

		public static Touch GetTouch(int index) {
			if (index < 0 || index >= _touches.Length) {
				throw new ArgumentException("Index out of bounds.");
			}
			return _touches[index];
		}

		public static Vector3 mousePosition {
			get { return new Vector3(_mousePosition.x, _mousePosition.y, 0f); }
		}

		public static bool GetMouseButton(int button) {
			return button == 0 && _mouseHeld;
		}

		public static bool GetMouseButtonDown(int button) {
			return button == 0 && _mouseDown;
		}

		public static bool GetMouseButtonUp(int button) {
			return button == 0 && _mouseUp;
		}

		public static bool GetKey(KeyCode key) {
			return false;
		}

		public static bool GetKeyDown(KeyCode key) {
			return false;
		}

		public static bool GetKeyUp(KeyCode key) {
			return false;
		}

		internal static void TouchDown(int fingerId, Vector2 position) {
			_fingers.Add(new Finger { id = fingerId, position = position, reportedPosition = position });
		}

		internal static void TouchMove(int fingerId, Vector2 position) {
			Finger finger = _fingers.FindLast(f => f.id == fingerId && !f.up);
			if (finger != null) {
				finger.position = position;
			}
		}

		internal static void TouchUp(int fingerId) {
			Finger finger = _fingers.FindLast(f => f.id == fingerId && !f.up);
			if (finger != null) {
				finger.up = true;
			}
		}

		/// <summary>
		/// The touches of the new frame: a finger put down is Began in its first frame, then Moved or
		/// Stationary, and Ended in the frame after it was lifted (a tap within one frame still has both).
		/// </summary>
		internal static void BeginFrame() {
			_fingers.RemoveAll(f => _ended.Contains(f));
			_ended.Clear();
			List<Touch> touches = new List<Touch>();
			foreach (Finger finger in _fingers) {
				TouchPhase phase;
				if (!finger.reported) {
					phase = TouchPhase.Began;
					finger.reported = true;
				} else if (finger.up) {
					phase = TouchPhase.Ended;
					_ended.Add(finger);
				} else {
					phase = finger.position == finger.reportedPosition ? TouchPhase.Stationary : TouchPhase.Moved;
				}
				touches.Add(new Touch { fingerId = finger.id, position = finger.position, deltaPosition = finger.position - finger.reportedPosition, phase = phase, tapCount = 1 });
				finger.reportedPosition = finger.position;
			}
			_touches = touches.ToArray();
			_mouseDown = _touches.Length > 0 && _touches[0].phase == TouchPhase.Began;
			_mouseUp = _touches.Length > 0 && _touches[0].phase == TouchPhase.Ended;
			_mouseHeld = _touches.Length > 0 && !_mouseUp;
			if (_touches.Length > 0) {
				_mousePosition = _touches[0].position;
			}
		}

		private static readonly HashSet<Finger> _ended = new HashSet<Finger>();

		internal static void Reset() {
			_fingers.Clear();
			_ended.Clear();
			_touches = new Touch[0];
			_mousePosition = Vector2.zero;
			_mouseDown = _mouseHeld = _mouseUp = false;
		}
	}
}
