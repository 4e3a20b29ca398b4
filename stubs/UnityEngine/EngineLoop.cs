// Stand-in of the Unity engine: the engine's inner loop (object registry, messages, coroutines, Invoke, destroy, scenes), driven by Headless.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {

	/// <summary>
	/// Runs the headless engine's static state: lists of live game objects, behaviours, coroutines,
	/// pending Invoke calls and queued or timed destroys, which RunFrame walks once per call after
	/// advancing Time. Clone and LoadSceneNow raise the suspend counter while they build, so new
	/// behaviours get no Awake or OnEnable until the whole tree exists; ActivateTree then wakes it
	/// depth first. Clone copies a tree through a map from originals to copies, and Remap then
	/// points the copies' fields at the matching copies. Reset destroys the live roots and clears
	/// the rest of the state.
	/// </summary>
	internal static class EngineLoop {

		private class InvokeEntry {
			public MonoBehaviour owner;
			public string method;
			public float time;
			public float repeatRate;
			public bool cancelled;
		}

		private class TimedDestroy {
			public Object target;
			public float time;
		}

		private static readonly List<GameObject> _objects = new List<GameObject>();
		private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
		private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		private static readonly List<InvokeEntry> _invokes = new List<InvokeEntry>();
		private static readonly List<Object> _destroyQueue = new List<Object>();
		private static readonly List<TimedDestroy> _timedDestroys = new List<TimedDestroy>();
		private static readonly Queue<Action> _posted = new Queue<Action>();
		private static readonly Dictionary<string, KeyValuePair<int, Action>> _scenes = new Dictionary<string, KeyValuePair<int, Action>>();
		private static readonly List<KeyValuePair<string, AsyncOperation>> _asyncLoads = new List<KeyValuePair<string, AsyncOperation>>();
		private static string _deferredScene;
		private static int _suspended;
		private static bool _inFrame;

		internal static Scene ActiveScene = new Scene(null, -1);
		internal static bool Quitting;

		/// <summary>While a scene is built or a prefab cloned, components get no messages until the whole graph exists.</summary>
		internal static bool Suspended {
			get { return _suspended > 0; }
		}

		internal static int _buildingPrefab;

		/// <summary>A scene or a prefab is being built: listeners added now are its persistent ones.</summary>
		internal static bool Building {
			get { return _suspended > 0 || _buildingPrefab > 0; }
		}

		// ---- registry ----

		internal static void Register(GameObject go) {
			_objects.Add(go);
		}

		internal static void OnComponentAdded(Component component) {
			if ((component is Collider || component is Rigidbody) && !component.gameObject._isAsset) {
				PhysicsWorld.Add(component);
			}
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour == null || component.gameObject._isAsset) {
				return;
			}
			_behaviours.Add(behaviour);
			if (!Suspended && component.gameObject.activeInHierarchy) {
				Wake(behaviour);
			}
		}

		/// <summary>Scene objects, root by root in creation order, each depth first in sibling order.</summary>
		internal static List<GameObject> SceneObjectsInOrder() {
			List<GameObject> ordered = new List<GameObject>();
			foreach (GameObject go in _objects.ToArray()) {
				if (!go._destroyed && ReferenceEquals(go._transform._parent, null)) {
					AddTree(go, ordered);
				}
			}
			return ordered;
		}

		/// <summary>A root's index among the live roots of its scene (the loaded scene, or the one kept by DontDestroyOnLoad).</summary>
		internal static int RootIndex(GameObject root) {
			int index = 0;
			foreach (GameObject go in _objects) {
				if (ReferenceEquals(go, root)) {
					return index;
				}
				if (!go._destroyed && ReferenceEquals(go._transform._parent, null) && go._dontDestroyOnLoad == root._dontDestroyOnLoad) {
					index++;
				}
			}
			return 0;
		}

		private static void AddTree(GameObject go, List<GameObject> ordered) {
			ordered.Add(go);
			foreach (Transform child in go._transform._children) {
				AddTree(child._gameObject, ordered);
			}
		}

		internal static IEnumerable<Object> FindObjects(Type type) {
			foreach (GameObject go in SceneObjectsInOrder()) {
				if (!go.activeInHierarchy) {
					continue;
				}
				if (type.IsInstanceOfType(go)) {
					yield return go;
				}
				foreach (Component c in go._components.ToArray()) {
					if (!c._destroyed && type.IsInstanceOfType(c)) {
						yield return c;
					}
				}
			}
		}

		// ---- activation ----

		/// <summary>Awake (once) and OnEnable (if enabled) for a behaviour on an active object.</summary>
		private static void Wake(MonoBehaviour behaviour) {
			if (!behaviour._awoken) {
				behaviour._awoken = true;
				behaviour.SendMessageToSelf("Awake");
			}
			if (!behaviour._destroyed && behaviour.enabled && !behaviour._enabledActive && behaviour.gameObject.activeInHierarchy) {
				behaviour._enabledActive = true;
				behaviour.SendMessageToSelf("OnEnable");
			}
		}

		internal static void OnHierarchyActiveChanged(GameObject go, bool wasActive) {
			if (Suspended || go._isAsset) {
				return;
			}
			bool isActive = go.activeInHierarchy;
			if (!wasActive && isActive) {
				ActivateTree(go);
			} else if (wasActive && !isActive) {
				DeactivateTree(go);
			}
		}

		private static void ActivateTree(GameObject go) {
			foreach (Component c in go._components.ToArray()) {
				MonoBehaviour behaviour = c as MonoBehaviour;
				if (behaviour != null && !behaviour._destroyed && go.activeInHierarchy) {
					Wake(behaviour);
				}
			}
			foreach (Transform child in go._transform._children.ToArray()) {
				if (child._gameObject.activeInHierarchy) {
					ActivateTree(child._gameObject);
				}
			}
		}

		/// <summary>OnDisable for the enabled behaviours of the tree; their coroutines stop, as in Unity.</summary>
		private static void DeactivateTree(GameObject go) {
			foreach (Component c in go._components.ToArray()) {
				MonoBehaviour behaviour = c as MonoBehaviour;
				if (behaviour == null || behaviour._destroyed) {
					continue;
				}
				StopCoroutines(behaviour, null);
				if (behaviour._enabledActive) {
					behaviour._enabledActive = false;
					behaviour.SendMessageToSelf("OnDisable");
				}
			}
			foreach (Transform child in go._transform._children.ToArray()) {
				DeactivateTree(child._gameObject);
			}
		}

		// ---- destroy ----

		internal static void ScheduleDestroy(Object target, float delay) {
			if (delay > 0f) {
				_timedDestroys.Add(new TimedDestroy { target = target, time = Time.time + delay });
			} else if (!_destroyQueue.Contains(target)) {
				_destroyQueue.Add(target);
			}
		}

		internal static void DestroyNow(Object target) {
			if (target._destroyed) {
				return;
			}
			GameObject go = target as GameObject;
			if (!ReferenceEquals(go, null)) {
				DestroyGameObject(go);
			} else if (target is Transform) {
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			} else if (target is Component) {
				DestroyComponent((Component)target);
			} else {
				target._destroyed = true;
			}
		}

		/// <summary>OnDisable for the enabled behaviours of the tree, OnDestroy for those that woke, then the tree is gone.</summary>
		private static void DestroyGameObject(GameObject go) {
			List<GameObject> tree = new List<GameObject>();
			AddTree(go, tree);
			foreach (GameObject node in tree) {
				foreach (Component c in node._components.ToArray()) {
					MonoBehaviour behaviour = c as MonoBehaviour;
					if (behaviour != null && !behaviour._destroyed && behaviour._enabledActive) {
						behaviour._enabledActive = false;
						behaviour.SendMessageToSelf("OnDisable");
					}
				}
			}
			foreach (GameObject node in tree) {
				foreach (Component c in node._components.ToArray()) {
					MonoBehaviour behaviour = c as MonoBehaviour;
					if (behaviour != null && !behaviour._destroyed && behaviour._awoken) {
						behaviour.SendMessageToSelf("OnDestroy");
					}
				}
			}
			Transform parent = go._transform._parent;
			if (!ReferenceEquals(parent, null)) {
				parent._children.Remove(go._transform);
			}
			foreach (GameObject node in tree) {
				foreach (Component c in node._components) {
					Forget(c);
				}
				node._destroyed = true;
				_objects.Remove(node);
			}
		}

		private static void DestroyComponent(Component component) {
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour != null) {
				if (behaviour._enabledActive) {
					behaviour._enabledActive = false;
					behaviour.SendMessageToSelf("OnDisable");
				}
				if (behaviour._awoken) {
					behaviour.SendMessageToSelf("OnDestroy");
				}
			}
			Forget(component);
			component.gameObject._components.Remove(component);
		}

		private static void Forget(Component component) {
			component._destroyed = true;
			if (component is Collider || component is Rigidbody) {
				PhysicsWorld.Remove(component);
			}
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour != null) {
				StopCoroutines(behaviour, null);
				CancelInvokes(behaviour, null);
				_behaviours.Remove(behaviour);
			}
		}

		// ---- instantiate ----

		/// <summary>
		/// Copies a game object with its children and components (references inside the copied tree point to the
		/// copies), or a component's whole game object, or an asset. The copy wakes once it is complete.
		/// </summary>
		internal static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation) {
			GameObject source = original as GameObject;
			Component sourceComponent = original as Component;
			if (ReferenceEquals(source, null) && ReferenceEquals(sourceComponent, null)) {
				return original.CloneAsset();
			}
			if (ReferenceEquals(source, null)) {
				source = sourceComponent.gameObject;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy;
			_suspended++;
			try {
				copy = CloneNode(source, map);
				copy.name = source.name + "(Clone)";
				Remap(map);
				if (!ReferenceEquals(parent, null)) {
					copy._transform.SetParent(parent, false);
				}
				if (placed) {
					copy._transform.position = position;
					copy._transform.rotation = rotation;
				}
			} finally {
				_suspended--;
			}
			if (!Suspended && copy.activeInHierarchy) {
				ActivateTree(copy);
			}
			return ReferenceEquals(sourceComponent, null) ? copy : map[sourceComponent];
		}

		private static GameObject CloneNode(GameObject source, Dictionary<Object, Object> map) {
			Type[] transformType = source._transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes;
			GameObject copy = new GameObject(source.name, false, transformType);
			copy._activeSelf = source._activeSelf;
			copy.layer = source.layer;
			copy.tag = source.tag;
			copy._transform.CopyLocal(source._transform);
			map[source] = copy;
			map[source._transform] = copy._transform;
			foreach (Component c in source._components) {
				if (c is Transform || c._destroyed) {
					continue;
				}
				Component component = (Component)c.CloneAsset();
				component._gameObject = copy;
				OwnCollections(component);
				MonoBehaviour behaviour = component as MonoBehaviour;
				if (behaviour != null) {
					behaviour._awoken = false;
					behaviour._started = false;
					behaviour._enabledActive = false;
				}
				copy._components.Add(component);
				map[c] = component;
				OnComponentAdded(component);
			}
			foreach (Transform child in source._transform._children) {
				GameObject childCopy = CloneNode(child._gameObject, map);
				childCopy._transform._parent = copy._transform;
				copy._transform._children.Add(childCopy._transform);
			}
			return copy;
		}

		private static readonly Type[] OWN_COLLECTIONS = { typeof(List<>), typeof(Dictionary<,>), typeof(HashSet<>) };

		/// <summary>
		/// A copy gets its own lists, dictionaries and arrays (with the original's items), as an instantiated
		/// object does: a shallow copy would share them with the prefab and every other copy. Its UnityEvents
		/// are its own too, with only the persistent listeners.
		/// </summary>
		private static void OwnCollections(Component copy) {
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = copy.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != null; t = t.BaseType) {
				foreach (FieldInfo field in t.GetFields(flags)) {
					object value = field.GetValue(copy);
					if (value is Events.UnityEventBase) {
						field.SetValue(copy, ((Events.UnityEventBase)value).CopyPersistent());
					} else if (value is Array) {
						field.SetValue(copy, ((Array)value).Clone());
					} else if (value != null && value.GetType().IsGenericType && Array.IndexOf(OWN_COLLECTIONS, value.GetType().GetGenericTypeDefinition()) >= 0) {
						field.SetValue(copy, Activator.CreateInstance(value.GetType(), value));
					}
				}
			}
		}

		/// <summary>Points the copies' fields that referred to originals in the tree at the matching copies.</summary>
		private static void Remap(Dictionary<Object, Object> map) {
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			foreach (Object copy in new List<Object>(map.Values)) {
				if (!(copy is Component) || copy is Transform) {
					continue;
				}
				for (Type t = copy.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType) {
					foreach (FieldInfo field in t.GetFields(flags)) {
						Events.UnityEventBase unityEvent = field.GetValue(copy) as Events.UnityEventBase;
						if (unityEvent != null) {
							unityEvent.RemapPersistent(map);
						}
						if (!typeof(Object).IsAssignableFrom(field.FieldType)) {
							RemapSerializable(copy, field, map);
							continue;
						}
						Object value = field.GetValue(copy) as Object;
						Object mapped;
						if (!ReferenceEquals(value, null) && map.TryGetValue(value, out mapped)) {
							field.SetValue(copy, mapped);
						}
					}
				}
			}
		}

		private static readonly MethodInfo MEMBERWISE_CLONE = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		/// <summary>
		/// A [Serializable] plain object in the field (or in its list or array) that refers to objects of the copied
		/// tree is copied, pointing at the copies, as Unity's serialization copies it (an axle's wheels).
		/// </summary>
		private static void RemapSerializable(Object copy, FieldInfo field, Dictionary<Object, Object> map) {
			object value = field.GetValue(copy);
			System.Collections.IList list = value as System.Collections.IList;
			if (list != null) {
				for (int i = 0; i < list.Count; i++) {
					object item = list[i];
					object remapped = RemapItem(item, map);
					if (!ReferenceEquals(remapped, item)) {
						list[i] = remapped;
					}
				}
			} else if (value != null) {
				object remapped = RemapItem(value, map);
				if (!ReferenceEquals(remapped, value)) {
					field.SetValue(copy, remapped);
				}
			}
		}

		private static readonly Dictionary<Type, FieldInfo[]> _objectFields = new Dictionary<Type, FieldInfo[]>();

		private static object RemapItem(object item, Dictionary<Object, Object> map) {
			if (item == null || item is Object || !item.GetType().IsClass || !item.GetType().IsSerializable || item is string) {
				return item;
			}
			FieldInfo[] fields;
			if (!_objectFields.TryGetValue(item.GetType(), out fields)) {
				fields = Array.FindAll(item.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic), f => typeof(Object).IsAssignableFrom(f.FieldType));
				_objectFields[item.GetType()] = fields;
			}
			object clone = null;
			foreach (FieldInfo field in fields) {
				Object value = field.GetValue(item) as Object;
				Object mapped;
				if (!ReferenceEquals(value, null) && map.TryGetValue(value, out mapped)) {
					clone = clone ?? MEMBERWISE_CLONE.Invoke(item, null);
					field.SetValue(clone, mapped);
				}
			}
			return clone ?? item;
		}

		// ---- coroutines and Invoke ----

		internal static void AddCoroutine(Coroutine coroutine) {
			_coroutines.Add(coroutine);
		}

		/// <summary>Stops the owner's coroutines started with routine, or all of them when routine is null.</summary>
		internal static void StopCoroutines(MonoBehaviour owner, System.Collections.IEnumerator routine) {
			foreach (Coroutine c in _coroutines.ToArray()) {
				if (c._owner == owner && (routine == null || c._routine == routine)) {
					c.Stop();
				}
			}
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeatRate) {
			_invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + delay, repeatRate = repeatRate });
		}

		/// <summary>Cancels the owner's pending calls of method, or all of them when method is null.</summary>
		internal static void CancelInvokes(MonoBehaviour owner, string method) {
			foreach (InvokeEntry entry in _invokes) {
				if (entry.owner == owner && (method == null || entry.method == method)) {
					entry.cancelled = true;
				}
			}
		}

		private static void RunCoroutines(bool fixedPhase) {
			foreach (Coroutine c in _coroutines.ToArray()) {
				if (c._done) {
					continue;
				}
				if (c._owner._destroyed) {
					c.Stop();
				} else if (c.IsReady(fixedPhase)) {
					c.Step();
				}
			}
			_coroutines.RemoveAll(c => c._done);
		}

		private static void RunInvokes() {
			foreach (InvokeEntry entry in _invokes.ToArray()) {
				if (entry.cancelled || Time.time < entry.time) {
					continue;
				}
				if (entry.owner._destroyed) {
					entry.cancelled = true;
					continue;
				}
				if (entry.repeatRate > 0f) {
					entry.time += entry.repeatRate;
				} else {
					entry.cancelled = true;
				}
				if (entry.owner.HasMessage(entry.method)) {
					entry.owner.SendMessageToSelf(entry.method);
				} else {
					Debug.LogError("Trying to Invoke method: " + entry.owner.GetType().Name + "." + entry.method + " couldn't be called.");
				}
			}
			_invokes.RemoveAll(e => e.cancelled);
		}

		// ---- messages ----

		/// <summary>Start, once, for the enabled behaviours on active objects that have not started.</summary>
		private static void RunStarts() {
			bool started = true;
			for (int pass = 0; started && pass < 16; pass++) {
				started = false;
				foreach (MonoBehaviour behaviour in _behaviours.ToArray()) {
					if (!behaviour._destroyed && behaviour._awoken && !behaviour._started && behaviour.isActiveAndEnabled) {
						behaviour._started = true;
						started = true;
						behaviour.SendMessageToSelf("Start");
					}
				}
			}
		}

		private static void Broadcast(string message) {
			foreach (MonoBehaviour behaviour in _behaviours.ToArray()) {
				if (!behaviour._destroyed && behaviour._started && behaviour.isActiveAndEnabled) {
					behaviour.SendMessageToSelf(message);
				}
			}
		}

		/// <summary>Sends an application message (pause, quit) to the behaviours on active objects.</summary>
		internal static void SendToAll(string message, params object[] args) {
			foreach (MonoBehaviour behaviour in _behaviours.ToArray()) {
				if (!behaviour._destroyed && behaviour._awoken && behaviour.gameObject.activeInHierarchy) {
					behaviour.SendMessageToSelf(message, args);
				}
			}
		}

		// ---- scenes ----

		internal static void RegisterScene(string name, Action build) {
			_scenes[name] = new KeyValuePair<int, Action>(_scenes.ContainsKey(name) ? _scenes[name].Key : _scenes.Count, build);
		}

		private static readonly HashSet<AsyncOperation> _additiveLoads = new HashSet<AsyncOperation>();

		internal static string SceneName(int buildIndex) {
			foreach (KeyValuePair<string, KeyValuePair<int, Action>> scene in _scenes) {
				if (scene.Value.Key == buildIndex) {
					return scene.Key;
				}
			}
			return "#" + buildIndex;
		}

		internal static bool RequestSceneLoad(string name, AsyncOperation operation, bool additive = false) {
			if (additive && operation != null) {
				_additiveLoads.Add(operation);
			}
			if (!_scenes.ContainsKey(name)) {
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered (Headless.RegisterScene).");
				return false;
			}
			if (operation != null) {
				_asyncLoads.Add(new KeyValuePair<string, AsyncOperation>(name, operation));
			} else if (_inFrame) {
				_deferredScene = name;
			} else {
				// With no frame running, the scene is torn down and built at once, unlike Unity,
				// where LoadScene completes only in the next frame.
				LoadSceneNow(name);
			}
			return true;
		}

		/// <summary>Destroys every root not kept by DontDestroyOnLoad, builds the scene, then wakes what it made.</summary>
		private static void LoadSceneNow(string name, bool additive = false) {
			foreach (GameObject go in _objects.ToArray()) {
				if (!additive && !go._destroyed && ReferenceEquals(go._transform._parent, null) && !go._dontDestroyOnLoad) {
					DestroyNow(go);
				}
			}
			KeyValuePair<int, Action> scene = _scenes[name];
			if (!additive) {
				ActiveScene = new Scene(name, scene.Key);
			}
			_suspended++;
			try {
				scene.Value();
			} catch (Exception e) {
				Debug.LogException(e);
			} finally {
				_suspended--;
			}
			foreach (GameObject go in _objects.ToArray()) {
				if (!go._destroyed && ReferenceEquals(go._transform._parent, null) && go._activeSelf) {
					ActivateTree(go);
				}
			}
		}

		// ---- frame ----

		internal static void Post(Action action) {
			lock (_posted) {
				_posted.Enqueue(action);
			}
		}

		private static void RunPosted() {
			Action[] actions;
			lock (_posted) {
				actions = _posted.ToArray();
				_posted.Clear();
			}
			foreach (Action action in actions) {
				try {
					action();
				} catch (Exception e) {
					Debug.LogException(e);
				}
			}
		}

		/// <summary>
		/// One frame: touches, posted actions, pending async scene loads, Start, FixedUpdate, the physics step (and
		/// coroutines waiting for the fixed update), the touches' pointer events, Update, coroutines, Invoke, LateUpdate, then destroys; a LoadScene asked during the frame last.
		/// </summary>
		/// <summary>The frame loop's SynchronizationContext: a post runs on the loop, as Unity's main thread context does.</summary>
		private class LoopContext : System.Threading.SynchronizationContext {
			public override void Post(System.Threading.SendOrPostCallback d, object state) {
				EngineLoop.Post(() => d(state));
			}
		}

		private static readonly LoopContext _context = new LoopContext();

		internal static void RunFrame() {
			_inFrame = true;
			System.Threading.SynchronizationContext.SetSynchronizationContext(_context);
			try {
				Time.Advance(Headless.FrameTime);
				Input.BeginFrame();
				RunPosted();
				foreach (KeyValuePair<string, AsyncOperation> load in _asyncLoads.ToArray()) {
					_asyncLoads.Remove(load);
					LoadSceneNow(load.Key, _additiveLoads.Remove(load.Value));
					load.Value.progress = 1f;
					load.Value.isDone = true;
				}
				RunStarts();
				// FixedUpdate and the physics step run exactly once per frame with the frame's
				// deltaTime, unlike Unity, which runs them zero or more times per frame at the
				// fixed timestep.
				if (Time.timeScale > 0f) {
					Broadcast("FixedUpdate");
					PhysicsWorld.Step(Time.deltaTime);
					RunCoroutines(true);
				}
				EventSystems.EventSystem.ProcessTouches();
				Broadcast("Update");
				RunCoroutines(false);
				RunInvokes();
				Broadcast("LateUpdate");
				RunDestroys();
			} finally {
				_inFrame = false;
			}
			if (_deferredScene != null) {
				string scene = _deferredScene;
				_deferredScene = null;
				LoadSceneNow(scene);
			}
		}

		private static void RunDestroys() {
			foreach (TimedDestroy timed in _timedDestroys.ToArray()) {
				if (Time.time >= timed.time) {
					_timedDestroys.Remove(timed);
					ScheduleDestroy(timed.target, 0f);
				}
			}
			for (int pass = 0; _destroyQueue.Count > 0 && pass < 16; pass++) {
				Object[] batch = _destroyQueue.ToArray();
				_destroyQueue.Clear();
				foreach (Object target in batch) {
					DestroyNow(target);
				}
			}
		}

		/// <summary>Destroys every object (with OnDisable/OnDestroy) and forgets all engine state.</summary>
		internal static void Reset() {
			// OnDisable/OnDestroy may move live objects under a root made meanwhile (a pool's new holder): those go too.
			for (int pass = 0; pass < 16 && _objects.Exists(go => !go._destroyed); pass++) {
				foreach (GameObject go in _objects.ToArray()) {
					if (!go._destroyed && ReferenceEquals(go._transform._parent, null)) {
						DestroyNow(go);
					}
				}
			}
			_objects.Clear();
			_behaviours.Clear();
			_coroutines.Clear();
			_invokes.Clear();
			_destroyQueue.Clear();
			_timedDestroys.Clear();
			lock (_posted) {
				_posted.Clear();
			}
			_scenes.Clear();
			PhysicsWorld.Reset();
			_asyncLoads.Clear();
			_deferredScene = null;
			_suspended = 0;
			_buildingPrefab = 0;
			ActiveScene = new Scene(null, -1);
			Quitting = false;
		}
	}
}
