using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Info tab of a competition event: the global event info plus the player's score towards the
/// personal goals (the bar runs to the highest); the locate button shows where the competition's
/// rewards appear.
/// </summary>
public abstract class CompetitionInfoView : GlobalEventInfoView {
	protected Competition _currentCompetition;

	private ProgressBar _goalBar;

	/// <summary>
	/// The map object the competition's reward chests appear at.
	/// </summary>
	protected abstract MapObject GetChestSpawnTarget();

	protected override void Awake() {
		base.Awake();
		_goalBar = FindOrCreate<ProgressBar>("ProgressBar");
		FindOrCreate<Button>("LocateButton").onClick.SetListener(LocateRewards);
	}

	protected override void ApplyObject(object obj) {
		base.ApplyObject(obj);
		_currentCompetition = _event as Competition;
		_goalBar.maxValue = Mathf.Max(_currentCompetition.goals);
		_goalBar.SetProgress(_currentCompetition.GetScoreData().score);
	}

	/// <summary>
	/// Closes the panel and turns the camera to where the rewards appear.
	/// </summary>
	public void LocateRewards() {
		GetComponentInParent<Panel>().Dismiss();
		CameraController.instance.SetLookAt(GetChestSpawnTarget().transform.position);
	}
}
