using System;

/// <summary>
/// A daily task: do an action (a GameEvent type) a number of times during the game day; a
/// completed duty's reward can be collected once.
/// </summary>
public class Duty : SerializableObject
{
	private GameEvent.Type _action;
	private int _target;
	private int _progress;
	private Reward _reward;
	private bool _rewardCollected;

	private Duty()
	{
	}

	public Duty(GameEvent.Type action, int target, Reward reward)
	{
		_action = action;
		_target = target;
		_reward = reward;
	}

	public GameEvent.Type action
	{
		get { return _action; }
	}

	public int target
	{
		get { return _target; }
	}

	public int progress
	{
		get { return _progress; }
	}

	public Reward reward
	{
		get { return _reward; }
	}

	public bool IsCompleted()
	{
		return _progress >= _target;
	}

	/// <summary>
	/// True for a completed duty whose reward waits.
	/// </summary>
	public bool HasReward()
	{
		return IsCompleted() && !_rewardCollected;
	}

	/// <summary>
	/// Counts one more action; false when the duty was already complete.
	/// </summary>
	public bool Progress()
	{
		if (IsCompleted())
		{
			return false;
		}
		_progress++;
		return true;
	}

	public bool CollectReward()
	{
		if (!HasReward() || !_reward.Collect())
		{
			return false;
		}
		_rewardCollected = true;
		return true;
	}

	public override string ToString()
	{
		return string.Format("Duty {0} {1}/{2}", _action, _progress, _target);
	}

	public void WriteState(ES2Writer writer)
	{
		writer.Write((int)_action);
		writer.Write(_target);
		writer.Write(_progress);
		writer.Write(_rewardCollected);
		writer.Write(_reward.items.Count);
		foreach (ProductCount pc in _reward.items)
		{
			writer.Write(pc.type.Name);
			writer.Write(pc.count);
		}
	}

	public void ReadState(StateReader reader)
	{
		_action = (GameEvent.Type)reader.Read<int>();
		_target = reader.Read<int>();
		_progress = reader.Read<int>();
		_rewardCollected = reader.Read<bool>();
		_reward = new Reward();
		int count = reader.Read<int>();
		for (int i = 0; i < count; i++)
		{
			Type type = Type.GetType(reader.Read<string>());
			_reward.Add(new ProductCount(type, reader.Read<int>()));
		}
	}
}
