/// <summary>
/// A goal of the player: a counter (for example "Fishing.Fish.Carp") that reaches a target and
/// then gives its reward once.
/// </summary>
public class Achievement
{
	private readonly string _id;
	private readonly long _target;
	private readonly Reward _reward;
	private long _progress;
	private bool _rewarded;

	public Achievement(string id, long target, Reward reward)
	{
		_id = id;
		_target = target;
		_reward = reward;
	}

	public string id
	{
		get { return _id; }
	}

	public Reward reward
	{
		get { return _reward; }
	}

	public long progress
	{
		get { return _progress; }
		set { _progress = value; }
	}

	public bool rewarded
	{
		get { return _rewarded; }
		set { _rewarded = value; }
	}

	public bool isCompleted
	{
		get { return _progress >= _target; }
	}
}
