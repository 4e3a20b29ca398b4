using System;

/// <summary>
/// Follows a running competition: every game event of the competition's action that counts is
/// turned into score (HandleEvent, ReportScore) and sent to the backend leaderboard. When the
/// competition ends, the player's rank decides the medal.
/// </summary>
public class GlobalEventStrategy : EventControllerStrategy
{
	protected Competition _currentCompetition;
	private bool _backendAvailable;

	public void OnEventStarted(TimedEvent ev)
	{
		Begin(ev);
	}

	public void OnEventStillActive(TimedEvent ev)
	{
		Begin(ev);
	}

	private void Begin(TimedEvent ev)
	{
		_currentCompetition = ev as Competition;
		if (_currentCompetition != null)
		{
			Events.Register(HandleEvent, GetScoredEvent());
			SetupIndicator(true);
		}
	}

	/// <summary>
	/// The game event that scores: the competition's action (a fish caught for fishing events).
	/// </summary>
	private GameEvent.Type GetScoredEvent()
	{
		return _currentCompetition is FishingEvent ? GameEvent.Type.FISH_CAUGHT : _currentCompetition.action;
	}

	public void OnEventExpired(TimedEvent ev)
	{
		Competition competition = ev as Competition;
		if (competition == null || competition.score <= 0 || !_backendAvailable)
		{
			return;
		}
		Backend.instance.GetRank(competition.leaderBoard, competition.score, rank =>
		{
			GlobalEventMetrics.Medal medal = GlobalEventMetrics.instance.GetMedalForRank(rank);
			if (medal != GlobalEventMetrics.Medal.None)
			{
				GlobalEventMetrics.instance.AddMedal(medal);
				IndicateReward(GlobalEventMetrics.GetMedalReward(medal));
			}
		});
	}

	public void OnFinish()
	{
		if (_currentCompetition != null)
		{
			Events.Unregister(HandleEvent, GetScoredEvent());
			SetupIndicator(false);
			_currentCompetition = null;
		}
	}

	public void OnBackendAvailable()
	{
		_backendAvailable = true;
	}

	public void OnBackendUnreachable()
	{
		_backendAvailable = false;
	}

	/// <summary>
	/// Tells the player the competition is on (shows its title when it starts).
	/// </summary>
	protected virtual void SetupIndicator(bool active)
	{
		if (active)
		{
			UIController.ShowToastMessage(_currentCompetition.GetTitle());
		}
	}

	/// <summary>
	/// Scores a game event: one point for each event that counts.
	/// </summary>
	protected virtual void HandleEvent(GameEvent ev)
	{
		if (_currentCompetition.CanUpdateScore(ev))
		{
			ReportScore(1, ev);
		}
	}

	/// <summary>
	/// Adds the points and sends the new score to the leaderboard.
	/// </summary>
	protected void ReportScore(int points, GameEvent ev)
	{
		_currentCompetition.UpdateScore(points, ev);
		AnimateScore(_currentCompetition.score);
		if (_backendAvailable)
		{
			Backend.instance.UpdateMyScore(_currentCompetition.GetScoreData(), ok => { });
		}
	}

	/// <summary>
	/// Tells the player a reward of the type waits.
	/// </summary>
	protected virtual void IndicateReward(Type rewardType)
	{
		UIController.ShowToastMessage(Utils.GetLocalized("UI.CompetitionReward", Product.GetName(rewardType)));
	}

	/// <summary>
	/// Shows the new score.
	/// </summary>
	protected virtual void AnimateScore(int score)
	{
		UIController.ShowToastMessage(score.ToString());
	}
}
