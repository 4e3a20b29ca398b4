/*
 * Lists one button per concrete Pet type found by reflection, titles itself from the quest it is
 * given, and on a tap dismisses itself and then triggers PET_CHOSEN with the chosen type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player picks a first pet for the pet quest; the choice is announced with PET_CHOSEN.
/// </summary>
public class PetSelectionPanel : Panel {
	private Transform _pets;
	private List<Type> _petTypes;

	protected override void Awake() {
		base.Awake();
		dismissOutside = false;
		_pets = FindOrCreate<Transform>("Pets");
		_petTypes = typeof(Pet).Assembly.GetTypes()
			.Where(t => typeof(Pet).IsAssignableFrom(t) && !t.IsAbstract)
			.OrderBy(t => t.Name)
			.ToList();
		foreach (Type type in _petTypes) {
			// Each listener captures its own copy of the type, so every button reports the pet it
			// was made for rather than a value shared across the loop.
			Type petType = type;
			GameObject go = new GameObject(type.Name);
			go.transform.SetParent(_pets, false);
			go.AddComponent<Button>().onClick.SetListener(() => Choose(petType));
		}
	}

	protected override void ApplyObject(object obj) {
		Quest quest = (Quest) obj;
		SetTitle(Utils.GetLocalized(quest.categoryName));
	}

	public void Choose(Type petType) {
		Dismiss();
		Events.Trigger(GameEvent.Type.PET_CHOSEN, petType);
	}

	public List<Type> petTypes {
		get { return _petTypes; }
	}
}
