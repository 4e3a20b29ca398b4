/*
 * Announces a personal goal reward; it takes the reward's Type as data and lets TreasureChest
 * place the matching image under RewardImage.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class GlobalEventRewardView : View {

	private Text _notifText;

	private Transform _rewardImage;

	public void Awake()
	{
		_notifText =  transform.Find("NotifText").GetComponent<Text>();	
		_rewardImage = transform.Find("RewardImage");
	}

	protected override void ApplyObject (object obj)
	{
		var type = obj as Type;

		_notifText.text = Utils.GetLocalized("Panel.Events.PersonalGoal");

		TreasureChest.SetImage(type, _rewardImage);
	}

}
