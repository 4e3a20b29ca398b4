/*
 * Animal building for bees, where honey is produced by gathered loads rather than a plain timer.
 * Collect advances the production controller, and a finished batch makes Spawn place a honey
 * object at the spawn point. Clicking a spawned product collects it, starts a new batch and sends
 * every bee out again with reset state. The spawned flag is saved after the controller state. On
 * load the product is recreated, and offline gathering is caught up once the game has loaded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class Beehive : AnimalBuilding {
	private BeehiveProductionController _productionController;
	protected Transform _spawnPoint;
	private Transform _spawnedProduct;

	public Beehive() {
	}

	protected override void Awake() {
		// The controller is fetched before base setup runs, so it is already set during that
		// setup.
		_productionController = GetComponent<BeehiveProductionController>();
		base.Awake();
	}

	protected override void OnGameLoaded() {
		base.OnGameLoaded();
		_productionController.RestoreProductionStates();
	}

	protected override void OnModelChanged(GameObject model) {
		base.OnModelChanged(model);
		_spawnPoint = _model.transform.Find("SpawnPoint");
		// The spawn point stays hidden until a product spawns; its active state is what
		// IsProductSpawned reports.
		_spawnPoint.gameObject.SetActive(false);
	}

	public override void AssignAnimal(ProducingAnimal animal) {
		base.AssignAnimal(animal);
		(animal as Bee).StartDoingThings();
	}

	public override bool OnClick(PointerEventData eventData) {
		if (_spawnPoint.childCount > 0) {
			// The spawn point is hidden and a new batch started only if Collect succeeds; the
			// click is consumed either way.
			if (_spawnPoint.GetChild(0).GetComponent<ProductComponent>().Collect()) {
				_spawnPoint.gameObject.SetActive(false);
				_productionController.StartProduction(RecipesManager.GetRecipe(typeof(Honey)));
				FireBees(true);
			}
			return true;
		}
		return base.OnClick(eventData);
	}

	public override void OnConstructionFinished() {
		// A batch starts only when none is running and no product is waiting to be collected.
		if (!_productionController.IsInProduction() && !IsProductSpawned()) {
			_productionController.StartProduction(RecipesManager.GetRecipe(typeof(Honey)));
		}
		FireBees(true);
		// Watering a nectar source restarts the bees without resetting their state.
		Events.Register(delegate(GameEvent e) {
			FireBees(false);
		}, GameEvent.Type.NECTAR_SOURCE_WATERED);
		base.OnConstructionFinished();
	}

	public void Spawn(Recipe result) {
		// Loads the product prefab named after the product type. The first copy goes on the spawn
		// point and shows it; any further copy is parented under the spawn point's parent.
		ObjectPool.GetObjectAsync("Prefabs/Products/" + (result.product.type).Name, delegate(GameObject obj) {
			if (_spawnPoint.childCount == 0) {
				obj.transform.SetParent(_spawnPoint, false);
				_spawnPoint.gameObject.SetActive(true);
			} else {
				obj.transform.SetParent(_spawnPoint.parent, false);
			}
			ProductComponent component = Utils.GetOrAddComponent<ProductComponent>(obj);
			component.producedStuff = result;
		});
	}

	private void FireBees(bool resetState) {
		foreach (Bee bee in animals) {
			if (resetState) {
				bee.ResetState();
			}
			bee.StartDoingThings();
		}
	}

	public override Type GetAnimalType() {
		return typeof(Bee);
	}

	public override Type GetProductType() {
		return typeof(Honey);
	}

	public override Type GetFeedType() {
		return typeof(Honey);
	}

	public void Collect(int amount) {
		// Each call advances the batch by amount steps.
		_productionController.ProgressStep(amount);
	}

	public bool IsProductSpawned() {
		return _spawnPoint.gameObject.activeSelf;
	}

	public bool IsAnyBeeActive() {
		foreach (Bee bee in animals) {
			if (bee.IsBusy()) {
				return true;
			}
		}
		return false;
	}

	public override List<BuildingCollectible> GetCollectibleCards() {
		List<BuildingCollectible> list = new List<BuildingCollectible>();
		list.Add(new BeehiveLevel1Card());
		list.Add(new BeehiveLevel2Card());
		list.Add(new BeehiveLevel3Card());
		return list;
	}

	public override Type GetPanelType() {
		return typeof(BeehivePanel);
	}

	public override string GetPanelPrefab() {
		return Prefabs.UI_PRODUCTION_BUILDING_PANEL;
	}

	public BeehiveProductionController productionController {
		get {
			return _productionController;
		}
	}

	public override void WriteState(ES2Writer writer) {
		base.WriteState(writer);
		_productionController.WriteState(writer);
		// Written after the base and controller state; ReadState reads in the same order.
		writer.Write<bool>(IsProductSpawned());
	}

	public override void ReadState(StateReader reader) {
		base.ReadState(reader);
		_productionController.ReadState(reader);
		if (reader.Read<bool>()) {
			// Recreates the waiting product from the controller's current recipe.
			Spawn(_productionController.currentRecipe);
		}
	}
}
