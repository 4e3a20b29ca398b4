// Stand-in of the Unity engine: UnityEngine.Object, the base of every engine object (identity, destroy, instantiate, find).
using System;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine {

	/// <summary>
	/// Base of engine objects. A destroyed object compares equal to null and converts to false, as in Unity.
	/// </summary>
	public class Object {

		private static int _lastInstanceId;

		private int _instanceId;
		private string _name = string.Empty;
		internal bool _destroyed;

		public Object() {
			_instanceId = Interlocked.Increment(ref _lastInstanceId);
		}

		public virtual string name {
			get { return _name; }
			set { _name = value; }
		}

		public int GetInstanceID() {
			return _instanceId;
		}

		public override string ToString() {
			return name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other) {
			Object obj = other as Object;
			if (other != null && ReferenceEquals(obj, null)) {
				return false;
			}
			return Compare(this, obj);
		}

		public override int GetHashCode() {
			return _instanceId;
		}

		private static bool IsNull(Object o) {
			return ReferenceEquals(o, null) || o._destroyed;
		}

		private static bool Compare(Object a, Object b) {
			bool aNull = IsNull(a);
			bool bNull = IsNull(b);
			if (aNull || bNull) {
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator ==(Object a, Object b) {
			return Compare(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !Compare(a, b);
		}

		public static implicit operator bool(Object exists) {
			return !IsNull(exists);
		}

		/// <summary>
		/// Destroys the object at the end of the frame, or after t seconds of scaled time.
		/// </summary>
		public static void Destroy(Object obj, float t = 0f) {
			if (IsNull(obj)) {
				return;
			}
			EngineLoop.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj) {
			if (IsNull(obj)) {
				return;
			}
			EngineLoop.DestroyNow(obj);
		}

		/// <summary>
		/// Keeps the object's root game object (and everything under it) alive across scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject;
			if (ReferenceEquals(go, null) && target is Component component) {
				go = component.gameObject;
			}
			if (IsNull(go)) {
				return;
			}
			go.transform.root.gameObject._dontDestroyOnLoad = true;
		}

		public static T FindObjectOfType<T>() where T : Object {
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object FindObjectOfType(Type type) {
			foreach (Object o in EngineLoop.FindObjects(type)) {
				return o;
			}
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object {
			List<T> found = new List<T>();
			foreach (Object o in EngineLoop.FindObjects(typeof(T))) {
				found.Add((T)o);
			}
			return found.ToArray();
		}

		public static T Instantiate<T>(T original) where T : Object {
			return (T)EngineLoop.Clone(original, null, false, default(Vector3), default(Quaternion));
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object {
			return (T)EngineLoop.Clone(original, parent, false, default(Vector3), default(Quaternion));
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			return (T)EngineLoop.Clone(original, null, true, position, rotation);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object {
			return (T)EngineLoop.Clone(original, parent, true, position, rotation);
		}

		/// <summary>
		/// A shallow copy with its own identity; game objects and components are cloned by the engine loop.
		/// </summary>
		internal virtual Object CloneAsset() {
			Object copy = (Object)MemberwiseClone();
			copy._instanceId = Interlocked.Increment(ref _lastInstanceId);
			copy._destroyed = false;
			return copy;
		}
	}
}
