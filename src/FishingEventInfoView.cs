/*
 * Info tab of the fishing competition panel. Awake caches the table and score label and sets the
 * static localized texts. ApplyObject shows the total score and fills one table entry per event
 * fish type with its colour, best weight, icon and weight-level badge.
 */
using UnityEngine;
using UnityEngine.UI;

public class FishingEventInfoView : CompetitionInfoView {

	private Transform _fishTable;
	private Text _currentScore;
	
	public FishingEventInfoView() { }

	protected override void Awake() {
		base.Awake();
		_fishTable = transform.Find("Table");
		// These paths must exist in the prefab, or Find returns null and the lookup throws.
		_currentScore = transform.Find("ActiveInfo/ScoreInfo/Score").GetComponent<Text>();
		transform.Find("ActiveInfo/ScoreInfo/Label").GetComponent<Text>().text = Utils.GetLocalized("UI.YourScore");
		transform.Find("ProgressBar/Label").GetComponent<Text>().text = Utils.GetLocalized("UI.PersonalGoals");
		transform.Find("Intro/Description/Text").GetComponent<Text>().text = Utils.GetLocalized("GlobalEvent.FISH_CAUGHT.Description");
	}

	protected override void ApplyObject(object obj) {
		base.ApplyObject(obj);
		var fishingEvent = this.fishingEvent;
		_currentScore.text = fishingEvent.score.ToString();
		var fishTypeCount = fishingEvent.fishTypeCount;
		// The loop uses 0-based indexes, and DisplayFishScore turns each one into a 1-based child
		// name.
		for(int i = 0; i < fishTypeCount; ++i) {
			DisplayFishScore(i);
		}
	}

	private void DisplayFishScore(int index) {
		var fishingEvent = this.fishingEvent;
		var fishType = fishingEvent.GetFishType(index);
		var fishMass = fishingEvent.GetFishMass(index);
		//set fish image
		var fishInfo = _fishTable.Find((index + 1).ToString());
		fishInfo.GetComponent<Image>().color = FishingRegistry.GetColorForFish(fishType);
		//set weight
		fishInfo.Find("Weight").GetComponent<Text>().text = Utils.GetLocalizedWeight(fishMass).ToString("0.00");
		
		var iconArea = fishInfo.Find("Fish").GetComponent<Selectable>();
		UIController.DisplaySprite(fishType, iconArea.targetGraphic as Image);
		var fishUnlocked = FishingRegistry.instance.IsFishUnlocked(fishType);
		// A locked fish shows its icon but cannot be interacted with.
		iconArea.interactable = fishUnlocked;

		var icon = fishInfo.Find("WeightIcon").GetComponent<Image>();
		var weightLevel = FishingRegistry.GetWeightLevel(fishType, fishMass);
		UIController.DisplaySprite("FishWeight" + weightLevel, icon);
        // The weight badge object is hidden outright for locked fish.
        icon.gameObject.SetActive(fishUnlocked);
	}

	protected override MapObject GetChestSpawnTarget() {
		// Reward chests appear at the fishing events board.
		return GameController.fishingEventsBoard;
	}

	/// <summary>
	/// Null when the current competition is not a FishingEvent.
	/// </summary>
	public FishingEvent fishingEvent { get { return _currentCompetition as FishingEvent; } }
}
