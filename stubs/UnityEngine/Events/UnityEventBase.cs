// Stand-in of the Unity engine: UnityEventBase, the listener list shared by every UnityEvent.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	[Serializable]
	public abstract class UnityEventBase
	{
		private readonly List<Delegate> _listeners = new List<Delegate>();

		/// <summary>Listeners added while a scene or prefab was built: they stand for the serialized (persistent) ones.</summary>
		private readonly List<Delegate> _persistent = new List<Delegate>();

		protected void AddDelegate(Delegate listener)
		{
			_listeners.Add(listener);
			if (EngineLoop.Building) _persistent.Add(listener);
		}

		protected void RemoveDelegate(Delegate listener)
		{
			int index = _listeners.IndexOf(listener);
			if (index >= 0) _listeners.RemoveAt(index);
		}

		/// <summary>Listeners at the moment of the call: a listener that adds or removes listeners does not disturb the call.</summary>
		protected Delegate[] Snapshot() { return _listeners.ToArray(); }

		/// <summary>Removes every listener added from script.</summary>
		public void RemoveAllListeners() { _listeners.RemoveAll(l => !_persistent.Contains(l)); }

		public int listenerCount { get { return _listeners.Count; } }

		/// <summary>An instantiated copy's own event of the same type, with the persistent listeners only.</summary>
		internal UnityEventBase CopyPersistent()
		{
			UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
			copy._listeners.AddRange(_persistent);
			copy._persistent.AddRange(_persistent);
			return copy;
		}

		/// <summary>Persistent listeners on an object of the copied tree now call its copy, as an instantiated object's do.</summary>
		internal void RemapPersistent(Dictionary<Object, Object> map)
		{
			for (int i = 0; i < _persistent.Count; i++) {
				Delegate listener = _persistent[i];
				Object target = listener.Target as Object, mapped;
				if (ReferenceEquals(target, null) || !map.TryGetValue(target, out mapped)) continue;
				Delegate remapped = Delegate.CreateDelegate(listener.GetType(), mapped, listener.Method);
				_persistent[i] = remapped;
				int index = _listeners.IndexOf(listener);
				if (index >= 0) _listeners[index] = remapped;
			}
		}
	}
}
