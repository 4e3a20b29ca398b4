// Stand-in of the Unity engine: Component, the base of everything attached to a GameObject.
using System;

namespace UnityEngine {

	public class Component : Object {

		/// <summary>The game object a component is being created for (set around its constructor).</summary>
		[ThreadStatic] internal static GameObject _constructingFor;

		internal GameObject _gameObject;

		public Component() {
			_gameObject = _constructingFor;
		}

		public GameObject gameObject {
			get { return _gameObject; }
		}

		public Transform transform {
			get { return _gameObject._transform; }
		}

		public override string name {
			get { return _gameObject.name; }
			set { _gameObject.name = value; }
		}

		public string tag {
			get { return _gameObject.tag; }
			set { _gameObject.tag = value; }
		}

		public bool CompareTag(string tag) {
			return _gameObject.CompareTag(tag);
		}

		public T GetComponent<T>() {
			return _gameObject.GetComponent<T>();
		}

		public Component GetComponent(Type type) {
			return _gameObject.GetComponent(type);
		}

		public T[] GetComponents<T>() {
			return _gameObject.GetComponents<T>();
		}

		public T GetComponentInChildren<T>() {
			return _gameObject.GetComponentInChildren<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive) {
			return _gameObject.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>() {
			return _gameObject.GetComponentsInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			return _gameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public T GetComponentInParent<T>() {
			return _gameObject.GetComponentInParent<T>();
		}

		/// <summary>
		/// Only this form is given here, unlike Unity, which also offers GetComponentsInParent with
		/// no argument and GetComponentInParent with includeInactive.
		/// </summary>
		public T[] GetComponentsInParent<T>(bool includeInactive) {
			return _gameObject.GetComponentsInParent<T>(includeInactive);
		}
	}
}
