using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

/// <summary>
/// The fishing book: the species of the fishing sectors and how many of them were caught already.
/// </summary>
public class FishingBookPanel : Panel {
	private Text _progress;
	private Text _fish;

	protected override void Awake() {
		base.Awake();
		_progress = FindOrCreate<Text>("Progress");
		_fish = FindOrCreate<Text>("Fish");
	}

	protected override void ApplyObject(object obj) {
		SetTitle(Utils.GetLocalized("Panel.FishingBook.Title"));
		List<Type> species = GameController.fishingSectors.SelectMany(s => s.GetFishTypes()).Distinct().ToList();
		List<Type> caught = species.Where(t => FishingRegistry.instance.IsFishUnlocked(t)).ToList();
		_progress.text = string.Format("{0}/{1}", caught.Count, species.Count);
		_fish.text = string.Join(", ", species.Select(t => caught.Contains(t) ? Product.GetName(t) : "?").ToArray());
	}
}
