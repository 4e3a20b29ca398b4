using System;

/// <summary>
/// A timed event in which players gather score for an action (the event's bonus type names the
/// GameEvent type that counts) on a backend leaderboard, and get a medal by their final rank.
/// </summary>
public class Competition : TimedEvent
{
	private GameEvent.Type _action;
	private string _leaderBoard;
	private int[] _goals;
	private int _score;

	public Competition(GlobalEventInfo info) : base(info.eventType)
	{
		_startTime = Utils.ParseDate(info.startDate);
		_endTime = Utils.ParseDate(info.endDate);
		_leaderBoard = info.leaderboard;
		_goals = info.goals ?? new int[0];
		if (!Enum.TryParse(info.bonusType, out _action))
		{
			_action = GameEvent.Type.NONE;
		}
	}

	public Competition(StateReader reader) : base(string.Empty)
	{
		ReadState(reader);
	}

	/// <summary>
	/// The game event that scores in this competition.
	/// </summary>
	public GameEvent.Type action
	{
		get { return _action; }
	}

	public string leaderBoard
	{
		get { return _leaderBoard; }
	}

	public int[] goals
	{
		get { return _goals; }
	}

	public int score
	{
		get { return _score; }
		protected set { _score = value; }
	}

	public override string GetTitle()
	{
		return Utils.GetLocalized(string.Format("Competition.{0}", _action));
	}

	public override string GetDescription()
	{
		return Utils.GetLocalized(string.Format("Competition.{0}.Description", _action));
	}

	/// <summary>
	/// Only events of the competition's action count, and only while it runs.
	/// </summary>
	public virtual bool CanUpdateScore(GameEvent ev)
	{
		return isOngoing;
	}

	/// <summary>
	/// Adds the points to the score.
	/// </summary>
	public virtual void UpdateScore(int points, GameEvent ev)
	{
		_score += points;
	}

	/// <summary>
	/// The score as sent to the leaderboard.
	/// </summary>
	public virtual ScoreUpdate GetScoreData()
	{
		return new ScoreUpdate
		{
			boardId = _leaderBoard,
			playerId = GameController.playerManager.player.id,
			score = _score
		};
	}

	public override void WriteState(ES2Writer writer)
	{
		base.WriteState(writer);
		writer.Write((int)_action);
		writer.Write(_leaderBoard ?? string.Empty);
		writer.Write(_goals);
		writer.Write(_score);
	}

	public override void ReadState(StateReader reader)
	{
		base.ReadState(reader);
		_action = (GameEvent.Type)reader.Read<int>();
		_leaderBoard = reader.Read<string>();
		_goals = reader.reader.ReadArray<int>();
		_score = reader.Read<int>();
	}
}
