// Stand-in of the Unity engine: GameObject, a named node of the scene holding a Transform and components.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	/// <summary>
	/// Keeps its components in a list whose first entry is the Transform, or a RectTransform when
	/// the constructor's types name one; a non-asset object registers with EngineLoop when built,
	/// and EngineLoop hears of each added component and each change of activeSelf. Lookups skip
	/// components marked destroyed and walk the Transform's parent and child links. While a
	/// component's constructor runs, Component._constructingFor points at this object and is
	/// restored afterwards, even on throw.
	/// </summary>
	public sealed class GameObject : Object {

		internal readonly List<Component> _components = new List<Component>();
		internal Transform _transform;
		internal bool _activeSelf = true;
		internal bool _dontDestroyOnLoad;
		/// <summary>A loaded prefab: lives outside the scene and only serves as a template for Instantiate.</summary>
		internal bool _isAsset;
		private string _tag = "Untagged";

		public GameObject() : this("New Game Object") {
		}

		public GameObject(string name) : this(name, false) {
		}

		public GameObject(string name, params Type[] components) : this(name, false, components) {
		}

		internal GameObject(string name, bool isAsset, params Type[] components) {
			this.name = name;
			_isAsset = isAsset;
			bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
			_transform = rect ? new RectTransform() : new Transform();
			_transform._gameObject = this;
			_components.Add(_transform);
			if (!isAsset) {
				EngineLoop.Register(this);
			}
			foreach (Type type in components) {
				if (type != typeof(RectTransform) && type != typeof(Transform)) {
					AddComponent(type);
				}
			}
		}

		public GameObject gameObject {
			get { return this; }
		}

		public Transform transform {
			get { return _transform; }
		}

		/// <summary>
		/// Any int is kept as the layer here, unlike Unity, which logs an error for a layer outside
		/// 0 to 31.
		/// </summary>
		public int layer { get; set; }

		public string tag {
			get { return _tag; }
			// Any string is kept as the tag here, unlike Unity, which throws for a tag not defined
			// in the project.
			set { _tag = value; }
		}

		public bool CompareTag(string tag) {
			return _tag == tag;
		}

		public bool activeSelf {
			get { return _activeSelf; }
		}

		public bool activeInHierarchy {
			get {
				if (!_activeSelf) {
					return false;
				}
				Transform parent = _transform._parent;
				return ReferenceEquals(parent, null) || parent._gameObject.activeInHierarchy;
			}
		}

		[Obsolete("GameObject.active is obsolete. Use GameObject.SetActive(), GameObject.activeSelf or GameObject.activeInHierarchy.")]
		public bool active {
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		/// <summary>
		/// Activates or deactivates the object; behaviours under it get Awake/OnEnable or OnDisable as their
		/// active state in the hierarchy changes.
		/// </summary>
		public void SetActive(bool value) {
			if (_activeSelf == value) {
				return;
			}
			bool wasActive = activeInHierarchy;
			_activeSelf = value;
			EngineLoop.OnHierarchyActiveChanged(this, wasActive);
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		/// <summary>
		/// Adds a component of the given type (and first the ones its [RequireComponent] asks for). On an
		/// active object a MonoBehaviour gets Awake and OnEnable right away.
		/// </summary>
		public Component AddComponent(Type componentType) {
			foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true)) {
				foreach (Type required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 }) {
					if (required != null && GetComponent(required) == null) {
						AddComponent(required);
					}
				}
			}
			if (componentType == typeof(RectTransform) || componentType == typeof(Transform)) {
				if (componentType == typeof(RectTransform) && !(_transform is RectTransform)) {
					ReplaceTransform(new RectTransform());
				}
				return _transform;
			}
			Component component;
			GameObject previous = Component._constructingFor;
			Component._constructingFor = this;
			try {
				component = (Component)Activator.CreateInstance(componentType, true);
			} catch (System.Reflection.TargetInvocationException e) {
				throw e.InnerException;
			} finally {
				Component._constructingFor = previous;
			}
			component._gameObject = this;
			_components.Add(component);
			EngineLoop.OnComponentAdded(component);
			return component;
		}

		private void ReplaceTransform(Transform replacement) {
			Transform old = _transform;
			replacement._gameObject = this;
			replacement.ReplaceInHierarchy(old);
			_components[_components.IndexOf(old)] = replacement;
			_transform = replacement;
			old._destroyed = true;
		}

		public T GetComponent<T>() {
			foreach (Component c in _components) {
				if (c is T found && !c._destroyed) {
					return found;
				}
			}
			return default(T);
		}

		public Component GetComponent(Type type) {
			foreach (Component c in _components) {
				if (type.IsInstanceOfType(c) && !c._destroyed) {
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>() {
			List<T> found = new List<T>();
			CollectComponents(found);
			return found.ToArray();
		}

		private void CollectComponents<T>(List<T> found) {
			foreach (Component c in _components) {
				if (c is T t && !c._destroyed) {
					found.Add(t);
				}
			}
		}

		public T GetComponentInChildren<T>() {
			return GetComponentInChildren<T>(false);
		}

		/// <summary>Depth-first over this object and its children; inactive objects only with includeInactive.</summary>
		public T GetComponentInChildren<T>(bool includeInactive) {
			if (!includeInactive && !activeInHierarchy) {
				return default(T);
			}
			T found = GetComponent<T>();
			if (found != null) {
				return found;
			}
			foreach (Transform child in _transform._children) {
				found = child._gameObject.GetComponentInChildren<T>(includeInactive);
				if (found != null) {
					return found;
				}
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>() {
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			List<T> found = new List<T>();
			CollectInChildren(found, includeInactive);
			return found.ToArray();
		}

		private void CollectInChildren<T>(List<T> found, bool includeInactive) {
			if (!includeInactive && !activeInHierarchy) {
				return;
			}
			CollectComponents(found);
			foreach (Transform child in _transform._children) {
				child._gameObject.CollectInChildren(found, includeInactive);
			}
		}

		public T GetComponentInParent<T>() {
			for (Transform t = _transform; !ReferenceEquals(t, null); t = t._parent) {
				if (t._gameObject.activeInHierarchy) {
					T found = t._gameObject.GetComponent<T>();
					if (found != null) {
						return found;
					}
				}
			}
			return default(T);
		}

		public T[] GetComponentsInParent<T>(bool includeInactive) {
			List<T> found = new List<T>();
			for (Transform t = _transform; !ReferenceEquals(t, null); t = t._parent) {
				if (includeInactive || t._gameObject.activeInHierarchy) {
					t._gameObject.CollectComponents(found);
				}
			}
			return found.ToArray();
		}

		/// <summary>
		/// Finds an active object by name or by path: "/Root/child" starts at a root object, "a/b" matches a
		/// "b" whose parent is named "a" anywhere in the scene.
		/// </summary>
		public static GameObject Find(string name) {
			bool rooted = name.StartsWith("/");
			string[] parts = (rooted ? name.Substring(1) : name).Split('/');
			foreach (GameObject go in EngineLoop.SceneObjectsInOrder()) {
				if (go.activeInHierarchy && go.MatchesPath(parts, rooted)) {
					return go;
				}
			}
			return null;
		}

		private bool MatchesPath(string[] parts, bool rooted) {
			Transform t = _transform;
			for (int i = parts.Length - 1; i >= 0; i--) {
				if (ReferenceEquals(t, null) || t._gameObject.name != parts[i]) {
					return false;
				}
				t = t._parent;
			}
			return !rooted || ReferenceEquals(t, null);
		}
	}
}
