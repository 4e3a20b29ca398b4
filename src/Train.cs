using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The cargo train of the train station. Called, it travels for TRAVEL_TIME seconds, then waits
/// at the station with its orders until the player fills them all or casts it off.
/// </summary>
public class Train : Handler, SerializableObject
{
	public enum State
	{
		AWAY = 0,
		ARRIVING = 1,
		AT_STATION = 2
	}

	public const int TRAVEL_TIME = 60;

	private State _state = State.AWAY;
	private DateTime _arrivalTime;
	private List<Order> _orders = new List<Order>();

	public State state
	{
		get { return _state; }
	}

	public List<Order> orders
	{
		get { return _orders; }
	}

	public bool isAtStation
	{
		get { return _state == State.AT_STATION; }
	}

	/// <summary>
	/// Seconds until the train arrives, 0 when it is not on its way.
	/// </summary>
	public int GetSecondsToArrival()
	{
		if (_state != State.ARRIVING)
		{
			return 0;
		}
		return Mathf.Max(0, Mathf.CeilToInt((float)(_arrivalTime - Utils.CurrentTime()).TotalSeconds));
	}

	/// <summary>
	/// Sends for the train, unless it is already coming or at the station.
	/// </summary>
	public void Call()
	{
		if (_state != State.AWAY)
		{
			return;
		}
		_state = State.ARRIVING;
		_arrivalTime = Utils.CurrentTime().AddSeconds(TRAVEL_TIME);
		Invoke(Arrive, TRAVEL_TIME);
	}

	/// <summary>
	/// Brings a train on its way in at once.
	/// </summary>
	public void Rush()
	{
		if (_state == State.ARRIVING)
		{
			CancelInvoke(Arrive);
			Arrive();
		}
	}

	private void Arrive()
	{
		_state = State.AT_STATION;
	}

	/// <summary>
	/// The train leaves; with every order filled the cargo counts as completed.
	/// </summary>
	public void CastOff()
	{
		if (_state != State.AT_STATION)
		{
			return;
		}
		if (_orders.Count > 0 && _orders.All(o => o.products.All(pc => pc.MissingCount() == 0)))
		{
			Events.Trigger(GameEvent.Type.TRAIN_CARGO_COMPLETED, this);
		}
		_orders.Clear();
		_state = State.AWAY;
	}

	/// <summary>
	/// Catches up on a train that arrived while the game was closed.
	/// </summary>
	private void Resume()
	{
		if (_state == State.ARRIVING)
		{
			int seconds = GetSecondsToArrival();
			if (seconds == 0)
			{
				Arrive();
			}
			else
			{
				Invoke(Arrive, seconds);
			}
		}
	}

	/// <summary>
	/// Order: state, arrival time ticks, then the order count and each order.
	/// </summary>
	public void WriteState(ES2Writer writer)
	{
		writer.Write((int)_state);
		writer.Write(_arrivalTime.Ticks);
		writer.Write(_orders.Count);
		foreach (Order o in _orders)
		{
			writer.Write<Order>(o);
		}
	}

	public void ReadState(StateReader reader)
	{
		_state = (State)reader.Read<int>();
		_arrivalTime = new DateTime(reader.Read<long>());
		_orders.Clear();
		int count = reader.Read<int>();
		for (int i = 0; i < count; i++)
		{
			_orders.Add(reader.Read<Order>());
		}
		Resume();
	}
}
