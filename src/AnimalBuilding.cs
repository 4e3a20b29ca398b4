/*
 * Base class for a building that owns a list of animals. On wake it adopts child objects tagged
 * "Animal", and later adds bought animals. It saves and loads the animals with its own state, and
 * passes placement, collider, drag and interactability changes on to each animal. Subclasses
 * supply the animal, product and feed types that the shop, the assignment check and the info panel
 * use. FindFreeSpot searches outward from an animal's hover position for a box that overlaps
 * nothing but ground. Loaded animals are linked to this building through a hook that is attached
 * only while their list is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SmartLocalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public abstract partial class AnimalBuilding : Building, IPointerClickHandler {
	/// <summary>
	/// Subclasses return the one animal type they house; CanAssign and the shop opened on click
	/// compare against it.
	/// </summary>
	public abstract Type GetAnimalType();
	public abstract Type GetProductType();
	public abstract Type GetFeedType();

	/// <summary>
	/// Several members below cast every entry to ProducingAnimal, so entries are expected to be of
	/// that type.
	/// </summary>
	private List<Animal> _animals = new List<Animal>();

	protected AnimalBuilding() {
	}

	protected override void Awake() {
		base.Awake();
		
		// Adopts animals already placed as children in the scene, so they count toward capacity
		// before any saved state is read.
		CheckForExistingAnimals();
	}

	private void CheckForExistingAnimals() {
		// Only direct children are scanned, and a tagged child without a ProducingAnimal component
		// is skipped.
		foreach (Transform child in transform) {
			if (child.CompareTag("Animal")) {
				ProducingAnimal animal = child.GetComponent<ProducingAnimal>();
				if (animal != null) {
					animal.building = this;
					_animals.Add(animal);
				}
			}
		}
	}

	protected override void OnGameLoaded() {
		base.OnGameLoaded();
		// Unity coroutines can run only on an active object, hence the check; true is passed after
		// a load and false on resume.
		if (gameObject.activeSelf) {
			StartCoroutine(AnimalRescue(true));
		}
	}

	private void OnApplicationPause(bool paused) {
		// Runs only on resume, when paused is false.
		if (!paused && gameObject.activeSelf) {
			StartCoroutine(AnimalRescue(false));
		}
	}

	/// <summary>
	/// Tests the hover position first, at a height of 0.1. It then tests grid points in square
	/// rings, one snap step wider on each pass, and returns the first point whose box overlaps
	/// nothing but ground. If no point is free it returns Vector3.zero and false.
	/// </summary>
	public bool FindFreeSpot(ProducingAnimal animal, out Vector3 freeSpot) {
		Bounds buildingBounds = GetBounds();
		Bounds animalBounds = animal.GetBounds();
		Vector3 animalBoundsExtents = animalBounds.extents;
		// Shrinking the bounds by the animal's extents keeps the whole box of any candidate inside
		// the building.
		buildingBounds.Expand(-animalBoundsExtents);

		Vector3 buildingCenter = animal.hoverPosition;
		Vector3 spotToTest = buildingCenter;
		spotToTest.y = 0.1f;

		LayerMask layerMask = LayerMask.GetMask("Buildings", "Animals");
		// The buffer is reused so the search allocates nothing per test; it holds at most two
		// hits.
		Collider[] hitColliders = new Collider[2];
		if (HasFreeSpot(spotToTest, animalBoundsExtents, hitColliders, layerMask)) {
			freeSpot = spotToTest;
			return true;
		}

		float searchStep = animal.GetSnapSize();
		Rect searchRect = new Rect(buildingCenter.x, buildingCenter.z, 0f, 0f);
		// This is the largest distance from the center to an edge of the shrunk bounds. For
		// example, center x 0 with bounds -3..5 and z -2..2 gives 5; with step 1 the rectangle
		// widens by 2 per pass, so passes run at widths 0, 2, 4, 6 and 8.
		float maxWidth = Mathf.Max(
			buildingBounds.max.x - buildingCenter.x,
			buildingBounds.max.z - buildingCenter.z,
			buildingCenter.x - buildingBounds.min.x,
			buildingCenter.z - buildingBounds.min.z);

		while (searchRect.width / 2f < maxWidth) {
			float spotX = searchRect.xMin - searchStep;
			while (spotX <= searchRect.xMax + searchStep) {
				float spotZ = searchRect.yMin - searchStep;
				while (spotZ <= searchRect.yMax + searchStep) {
					// Points inside searchRect were covered by earlier passes, so only the new
					// ring inside the building is tested.
					if (!searchRect.ContainsXZ(spotX, spotZ) && buildingBounds.ContainsXZ(spotX, spotZ)) {
						spotToTest.x = spotX;
						spotToTest.z = spotZ;
						if (HasFreeSpot(spotToTest, animalBoundsExtents, hitColliders, layerMask)) {
							freeSpot = spotToTest;
							return true;
						}
					}
					spotZ += searchStep;
				}
				spotX += searchStep;
			}
			searchRect.xMin -= searchStep;
			searchRect.xMax += searchStep;
			searchRect.yMin -= searchStep;
			searchRect.yMax += searchStep;
		}

		freeSpot = Vector3.zero;
		return false;
	}

	/// <summary>
	/// A spot counts as free when nothing is hit, or when every reported hit is tagged Ground.
	/// </summary>
	private bool HasFreeSpot(Vector3 position, Vector3 extents, Collider[] results, LayerMask mask) {
		int hitCount = Physics.OverlapBoxNonAlloc(position, extents, results, Quaternion.identity, (int) mask);
		if (hitCount > 0) {
			for (int i = 0; i < hitCount; i++) {
				if (!results[i].CompareTag("Ground")) {
					return false;
				}
			}
			return true;
		}
		return true;
	}

	public override void OnBeforeMapPlace() {
		base.OnBeforeMapPlace();
		_animals.ForEach(id => id.OnBeforeMapPlace());
	}

	protected override void OnCreateShadow() {
		ApplyStaticShadow(_model.transform.Find("Shadow"), Prefabs.SHADOW_SQUARE_FLAT_BIG, true);
	}

	public override void SetCollidersEnabled(bool enabled) {
		base.SetCollidersEnabled(enabled);
		_animals.ForEach(id => id.SetCollidersEnabled(enabled));
	}

	public override bool OnClick(PointerEventData eventData) {
		// A finished building with no animals opens the shop for its animal type instead of the
		// normal click handling.
		if (constructionReady && _animals.Count == 0) {
			UIController.instance.ShowShopPanel(GetAnimalType());
			return true;
		}
		return base.OnClick(eventData);
	}

	public override Type GetPanelType() {
		return typeof(AnimalBuildingInfoPanel);
	}

	public override string GetPanelPrefab() {
		return Prefabs.UI_ANIMAL_BUILDING_INFO_PANEL;
	}

	public bool CanAssign(Type animalType) {
		return animalType == GetAnimalType() && IsRoomForAnotherAnimal();
	}

	public virtual void AssignAnimal(ProducingAnimal animal) {
		animal.transform.SetParent(this.transform);
		// Uses the same 0.1 height that FindFreeSpot tests at.
		animal.transform.localPosition += Vector3.up * 0.1f;
		animal.building = this;
		_animals.Add(animal);
		// The shop price is recomputed from the base PRICE parameter and the count of animals of
		// this type.
		int price = FarmAnimal.GetParameter<int>(animal.GetType(), Params.PRICE);
		int animalCount = GameController.instance.GetAnimalsCountForType(animal.GetType());
		Shop.UpdateItemPrice(animal.GetType(), animalCount, price);
	}

	public bool IsRoomForAnotherAnimal() {
		// CAPACITY is read per building type; once it is reached, CanAssign returns false.
		return _animals.Count < GetCapacity();
	}

	public bool HasReadyAnimal() {
		// Returns false for an empty building.
		return _animals.Any((Animal a) => (a as ProducingAnimal).productionController.IsProductReady());
	}

	public bool HasHungryAnimal() {
		return _animals.Any((Animal a) => (a as ProducingAnimal).productionController.IsIdle());
	}

	public int GetCapacity() {
		return GetParameter<int>(GetType(), Params.CAPACITY);
	}

	protected override void OnDragStarted() {
		_animals.ForEach(delegate(Animal a) {
			ProducingAnimal producingAnimal = a as ProducingAnimal;
			// Animals are frozen and made non-interactive before the base drag starts, and
			// restored after the base drag ends.
			producingAnimal.SetFreeze(true);
			a.interactable = false;
		});
		base.OnDragStarted();
	}

	protected override void OnDragEnd(bool dropped) {
		base.OnDragEnd(dropped);
		_animals.ForEach(delegate(Animal a) {
			ProducingAnimal producingAnimal = a as ProducingAnimal;
			producingAnimal.SetFreeze(false);
			a.interactable = true;
		});
	}

	public List<Animal> animals {
		get {
			return _animals;
		}
		set {
			_animals = value;
		}
	}

	public override void WriteState(ES2Writer writer) {
		base.WriteState(writer);
		writer.Write<Animal>(_animals);
	}

	public override void ReadState(StateReader reader) {
		base.ReadState(reader);
		// The hook is attached only while the list is read, so each loaded animal gets this
		// building as its owner; it is detached right after.
		reader.onBeforeStateRead += OnBeforeAnimalStateRead;
		_animals = reader.reader.ReadList<Animal>();
		reader.onBeforeStateRead -= OnBeforeAnimalStateRead;
		Bounds buildingBounds = GetBounds();
		foreach (ProducingAnimal animal in _animals) {
			// Every loaded animal is reparented under this building and then runs its placement
			// hook.
			animal.transform.SetParent(transform);
			animal.OnBeforeMapPlace();
		}
	}

	private void OnBeforeAnimalStateRead(object obj) {
		(obj as ProducingAnimal).building = this;
	}

	public override bool interactable {
		set {
			base.interactable = value;
			foreach (ProducingAnimal producingAnimal in _animals) {
				producingAnimal.interactable = value;
			}
		}
	}

	public int GetIdleAnimalCount() {
		return _animals.Count(a => ((ProducingAnimal)a).productionController.IsIdle());
	}

	public int GetReadyAnimalCount() {
		return _animals.Count(a => ((ProducingAnimal)a).productionController.IsProductReady());
	}

	public override void OnUpgrade() {
		base.OnUpgrade();
		// Applies the bonuses for the level just reached.
		AddLevelBonuses(currentLevel);
	}

	public override List<Bonus> GetBonusesOnLevel(int level) {
		List<Bonus> list = new List<Bonus>();
		// Level 3 and above get the full experience and production-time bonuses, level 2 gets half
		// of each, and lower levels get none. For example, a BONUS_EXPERIENCE of 0.2 gives 0.1 at
		// level 2.
		if (level >= 3) {
			list.Add(new RecipeBonus(typeof(Experience), Params.GetGeneralGameParam<float>("BONUS_EXPERIENCE")));
			list.Add(new RecipeTimeBonus(Params.GetGeneralGameParam<float>("BONUS_PRODUCTION_TIME"), GetType()));
		} else if (level == 2) {
			list.Add(new RecipeBonus(typeof(Experience), Params.GetGeneralGameParam<float>("BONUS_EXPERIENCE") / 2f));
			list.Add(new RecipeTimeBonus(Params.GetGeneralGameParam<float>("BONUS_PRODUCTION_TIME") / 2f, GetType()));
		}
		return list;
	}

	/// <summary>
	/// Left empty, so focusing this building plays no sound.
	/// </summary>
	protected override void PlayFocusSound() {
	}

	public override void Dispose() {
		// Animals are disposed first, then the list is cleared, and base disposal runs last.
		foreach (Animal animal in _animals) {
			animal.Dispose();
		}
		_animals.Clear();
		base.Dispose();
	}
}
