// Stand-in of the Unity engine: UnityEventBase, the listener list shared by every UnityEvent.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	[Serializable]
	public abstract class UnityEventBase
	{
		private readonly List<Delegate> _listeners = new List<Delegate>();

		protected void AddDelegate(Delegate listener) { _listeners.Add(listener); }

		protected void RemoveDelegate(Delegate listener)
		{
			int index = _listeners.IndexOf(listener);
			if (index >= 0) _listeners.RemoveAt(index);
		}

		/// <summary>Listeners at the moment of the call: a listener that adds or removes listeners does not disturb the call.</summary>
		protected Delegate[] Snapshot() { return _listeners.ToArray(); }

		/// <summary>Removes every listener added from script.</summary>
		public void RemoveAllListeners() { _listeners.Clear(); }

		public int listenerCount { get { return _listeners.Count; } }
	}
}
