/*
 * Shows the global fishing competition leaderboard. Each row gets one column per fish type in the
 * current event, showing that type's colour, best weight, icon and weight-level badge, plus a
 * medal for the rank. Top scores come from the backend. The player's own row is built from local
 * event data, and only its rank is asked of the backend.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FishingCompetitionLeaderboard : LeaderboardView {

	private GlobalEventMetrics _metrics;

	/// <summary>
	/// Resolves through the bound GlobalEventController, so it is only valid after ApplyObject has
	/// set _object.
	/// </summary>
	protected FishingEvent fishingEvent { get { return (_object as GlobalEventController).currentEvent as FishingEvent; } }

	public FishingCompetitionLeaderboard() { }

	protected override void Awake() {
		base.Awake();
		_metrics = GlobalEventMetrics.instance;
	}

	protected override void ApplyObject(object obj) {
		base.ApplyObject(obj);
		transform.GetComponentInParent<Panel>().SetTitle(Utils.GetLocalized("Panel.Events.GlobalLeaderboard"));
	}

	protected override bool UpdateSelf() {
		// Always returns false, so rows are only refreshed through the base class's other paths.
		return false;
	}

	protected override string GetRowPrefabName() {
		return Prefabs.UI_FISHING_SCORE_ITEM;
	}

	protected override void UpdateRow(ListItem item) {
		base.UpdateRow(item);
		var score = item.tagObject as Score;
		var fishTypeCount = fishingEvent.fishTypeCount;
		// Column children are named "Table/1" and upward, so the loop is 1-based and indexes
		// arrays with i-1.
		for(int i = 1; i <= fishTypeCount; ++i) {
			// The stored per-type best is a fixed-point int, converted back using the event's
			// SCORE_PRECISION.
			var fishMass = score.detailedScore[i-1].IntToFloat(FishingEvent.SCORE_PRECISION);
			var fishType = fishingEvent.GetFishType(i-1);
			
			item.GetCachedComponent<Image>("Table/" + i).color = FishingRegistry.GetColorForFish(fishType);
			item.GetCachedComponent<Text>("Table/" + i + "/Weight").text = Utils.GetLocalizedWeight(fishMass).ToString("0.00");
			var iconArea = item.GetCachedComponent<Selectable>("Table/" + i + "/Fish");
			UIController.DisplaySprite(fishType, iconArea.targetGraphic as Image);
			var fishUnlocked = FishingRegistry.instance.IsFishUnlocked(fishType);
			// A locked fish keeps its icon but cannot be interacted with, and its weight badge is
			// hidden below.
			iconArea.interactable = fishUnlocked;

			var icon = item.GetCachedComponent<Image>("Table/" + i + "/WeightIcon");
			var weightLevel = FishingRegistry.GetWeightLevel(fishType, fishMass);
			UIController.DisplaySprite("FishWeight" + weightLevel, icon);
			icon.enabled = fishUnlocked;
		}

		var medal = item.GetCachedComponent<Image>("Avatar/MedalIcon");
		var medalType = _metrics.GetMedalForRank(score.rank);
		// The medal object is hidden when the rank earns Medal.None, though the sprite is still
		// assigned.
		medal.gameObject.SetActive(medalType != GlobalEventMetrics.Medal.None);
		UIController.DisplaySprite("Medal" + medalType, medal);
	}

	protected override void LoadScores(System.Action<List<Score>> callback) {
		Backend.instance.GetTopScores(fishingEvent.leaderBoard, GetLeaderboardLimit(), callback);
	}

	protected override void GetRank(System.Action<Score> callback) {
		var fishingEventData = fishingEvent.GetScoreData();
		// Builds the player's own score from the local event, so it reflects progress the backend
		// may not have yet.
		var myScore = new Score { detailedScore = fishingEventData.detailedScore, score = fishingEventData.score, player = GameController.playerManager.player };
		// The backend ranks by the total score cast to int, and the rank is attached before the
		// callback runs.
		Backend.instance.GetRank(fishingEvent.leaderBoard, (int) myScore.score, (rank) => {
			myScore.rank = rank;
			callback(myScore);
		});
	}

	protected override bool IsMyScore(Score score) {
		return score.player.id == GameController.playerManager.player.id;
	}
}
