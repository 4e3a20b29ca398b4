/*
 * Feeds fishing competition scores. Each eligible catch is reported as its mass in fixed point,
 * and rewards are shown as a notification on the events board.
 */
using System;
using UnityEngine;

public class FishingEventStrategy : GlobalEventStrategy {
	
	public FishingEventStrategy() {}

	protected override void SetupIndicator(bool active) { }

	protected override void HandleEvent(GameEvent ev) {
		if(_currentCompetition.CanUpdateScore(ev)) {
			var fish = ev.GetObject<Fish>();
			// Reports the mass as an int at SCORE_PRECISION, and FishingEvent keeps only the best
			// per type.
			ReportScore(Utils.FloatToInt(fish.mass, FishingEvent.SCORE_PRECISION), ev);
		}
	}

	protected override void IndicateReward(Type rewardType) {
		// Rewards are shown as a notification on the events board, whatever the reward type.
		GameController.fishingEventsBoard.ShowNotification();
	}

	protected override void AnimateScore(int score) {
		
	}
}
