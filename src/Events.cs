using System;
using System.Collections.Generic;
using UnityEngine.Networking;

/// <summary>
/// The game's event bus. Handlers register for one or more GameEvent types and are called, in
/// registration order, each time an event of such a type is triggered.
/// </summary>
public static class Events
{
	private class Listener
	{
		public Delegate handler;
		public Action<GameEvent> call;
	}

	private static Dictionary<GameEvent.Type, List<Listener>> _listeners = new Dictionary<GameEvent.Type, List<Listener>>();

	/// <summary>
	/// Registers the handler for every given event type.
	/// </summary>
	public static void Register(Action<GameEvent> handler, params GameEvent.Type[] types)
	{
		Add(handler, handler, types);
	}

	/// <summary>
	/// Registers a handler that takes a GameEvent subtype; it gets the event cast to T.
	/// </summary>
	public static void Register<T>(Action<T> handler, params GameEvent.Type[] types) where T : GameEvent
	{
		Add(handler, e => handler(e as T), types);
	}

	private static void Add(Delegate handler, Action<GameEvent> call, GameEvent.Type[] types)
	{
		foreach (GameEvent.Type type in types)
		{
			List<Listener> list;
			if (!_listeners.TryGetValue(type, out list))
			{
				list = new List<Listener>();
				_listeners[type] = list;
			}
			list.Add(new Listener { handler = handler, call = call });
		}
	}

	/// <summary>
	/// Removes the handler from the given event types.
	/// </summary>
	public static void Unregister(Action<GameEvent> handler, params GameEvent.Type[] types)
	{
		Remove(handler, types);
	}

	public static void Unregister<T>(Action<T> handler, params GameEvent.Type[] types) where T : GameEvent
	{
		Remove(handler, types);
	}

	private static void Remove(Delegate handler, GameEvent.Type[] types)
	{
		foreach (GameEvent.Type type in types)
		{
			List<Listener> list;
			if (_listeners.TryGetValue(type, out list))
			{
				int index = list.FindIndex(l => l.handler.Equals(handler));
				if (index >= 0)
				{
					list.RemoveAt(index);
				}
			}
		}
	}

	/// <summary>
	/// Removes every handler of the given event types, whoever registered it.
	/// </summary>
	public static void UnregisterAll(params GameEvent.Type[] types)
	{
		foreach (GameEvent.Type type in types)
		{
			_listeners.Remove(type);
		}
	}

	/// <summary>
	/// Removes all handlers of all event types.
	/// </summary>
	public static void Reset()
	{
		_listeners.Clear();
	}

	/// <summary>
	/// Raises an event. Handlers registered or removed while it runs take effect from the next event.
	/// </summary>
	public static void Trigger(GameEvent.Type type, object obj = null)
	{
		List<Listener> list;
		if (_listeners.TryGetValue(type, out list) && list.Count > 0)
		{
			GameEvent ev = new GameEvent(type, obj);
			foreach (Listener listener in list.ToArray())
			{
				listener.call(ev);
			}
		}
	}

	/// <summary>
	/// Raises BACKEND_ERROR with the failed request.
	/// </summary>
	public static void TriggerBackendError(UnityWebRequest request)
	{
		Trigger(GameEvent.Type.BACKEND_ERROR, request);
	}
}
