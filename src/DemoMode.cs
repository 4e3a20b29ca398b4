/*
 * Builds a preset demo farm on scene 2. After the normal setup, PostInitializeGameMode upgrades
 * storage and home, raises capacities, sets currency, gives random stock, starts animals, rolls
 * pet needs and fills collectibles. OnGamePostLoad then starts production on buildings, fruit
 * trees and fields, repairs the tractor, bridge and train station, and unlocks all map objects.
 * Collectible counts depend on the fullUnlock list. While the mode exists, each player update
 * forces the player's level to the farm level.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class DemoMode : AdditionalGameMode {
	/// <summary>
	/// Collectibles listed here get exactly their target count, so they show as complete; all
	/// others get fewer.
	/// </summary>
	private List<System.Type> fullUnlock = new List<System.Type>() {
		typeof(HenhouseLevel1Card), typeof(HenhouseLevel2Card), typeof(HenhouseLevel3Card),
		typeof(CowshedLevel1Card), typeof(CowshedLevel2Card), typeof(CowshedLevel3Card),
		typeof(WindmillLevel1Card), typeof(WindmillLevel2Card), typeof(WindmillLevel3Card),
		typeof(BakeryLevel1Card), typeof(BakeryLevel2Card), typeof(BakeryLevel3Card),
		typeof(WellLevel1Card), typeof(WellLevel2Card), typeof(WellLevel3Card),
		typeof(GrillLevel1Card), typeof(GrillLevel2Card), typeof(GrillLevel3Card),
		typeof(DairyLevel1Card), typeof(DairyLevel2Card), typeof(DairyLevel3Card),
		
		typeof(BeachGlasses), typeof(DealWithItGlasses), typeof(HipsterGlasses),
		typeof(MustacheGlasses), typeof(LennonGlasses), typeof(PinkGlasses),
		typeof(SteampunkGoggles), typeof(VRGlasses),
		
		typeof(SharkMask), typeof(BunnyEars), typeof(Cowboy), typeof(Cylinder),
		typeof(LumberjackCap), typeof(MafiosoHat), typeof(NYCap), typeof(PropellerCap),
		typeof(SombreroHat), typeof(WinterPinkCap), typeof(WitchHat),
		
		typeof(FootBall), typeof(WoolBall), typeof(BeachBall), typeof(Branch), typeof(Mascot),
		typeof(CoolShoe), typeof(MouseToy), typeof(Scooter), typeof(Skateboard), typeof(Slipper),
		typeof(Spring), typeof(Stick), typeof(ToiletPaper), typeof(CarToy)
	};

	override protected void Awake() {
		base.Awake();
		PlayerManager.onPlayerUpdated += OnPlayerUpdated;
	}
     
	override public int GetSceneNumber() {
		return 2;
	}

	override protected IEnumerator PostInitializeGameMode() {
		// Each upgrade is yielded, so the silo, barn and home upgrades run one after another and
		// finish before the capacities change.
		yield return GameController.siloBuilding.UpgradeTo(3);
		yield return GameController.barnBuilding.UpgradeTo(3);
		yield return GameController.home.UpgradeTo(10);

		Storage.silo.IncreaseCapacityBy(300);
		Storage.barn.IncreaseCapacityBy(300);
		Storage.fishingStorage.IncreaseCapacityBy(300);

		GameController.store.coins = 124700;
		GameController.store.gems = 358;

		// give all collected products
		List<Product> cap = Product.GetProductsForLevel<Product>(GameController.farmLevel);
		foreach(Product p in cap) { 
			// Integer Random.Range excludes the maximum, so each product gets 1 to 4 items.
			p.Collect(Random.Range(1, 5));
		}
		Utils.ForEach(GameController.animals.Where(a => a is ProducingAnimal), StartAnimalProduction);

		GameController.pets.ForEach(InitPet);

		Storage.GetProducts<CollectibleProduct>().ForEach(
			delegate (CollectibleProduct cp) {
				Storage.Add(cp.GetType(), GetCountForCollectible(cp));
			}
		);
	}

	override protected void OnGamePostLoad() {
		Debug.Log("Animals count: " + GameController.animals.Count);
		Debug.Log("QueuedProductionBuildings count: " + GameController.buildings.Where(a => a is QueuedProductionBuilding).Count());

		// Fast build
		Utils.ForEach(GameController.buildings.Where(a => a is QueuedProductionBuilding).Where(a => a.currentLevel > 0), (Building b) => {
			// Each queued building at a level above zero starts its first recipe.
			Recipe r = ((QueuedProductionBuilding)b).GetRecipes().First();
			((QueuedProductionBuilding)b).productionController.StartProduction(r);
		});

		Debug.Log("FruitTrees count: " + GameController.buildings.Where(a => a is FruitTree).Count());
		Utils.ForEach(GameController.buildings.Where(a => a is FruitTree), (Building tree) => {
			ProductionController productionController = ((FruitTree)tree).productionController;
			productionController.StartProduction(productionController.currentRecipe);
		});

		Debug.Log("Fields count: " + GameController.buildings.Where(a => a is Field).Count());
		Utils.ForEach(GameController.buildings.Where(a => a is Field), (Building b) => {
			Field f = b as Field;
			if(f.defaultTypeIndex >= 0) {
				// Fields with no default crop (index below zero) stay empty; the rest are planted
				// and rushed at once.
				f.productionController.StartProduction(f.GetRecipes().ElementAt(f.defaultTypeIndex));
				f.productionController.RushProduction();
			}
		});
		

		// Tractor
		Building tractor = GameController.buildings.First(b => b is Tractor);

		tractor.Repair(true);
		// The tractor object may not exist yet, so moving it next to the workshop waits until
		// GameController.tractor is set.
		RunWhen(
			delegate() {
				Decoration ws = GameController.decorations.Find(d => d is Workshop);
				GameController.tractor.transform.position = ws.transform.position + Vector3.up * .4f + Vector3.forward * .3f;
			},
			() => GameController.tractor != null
		);

		GameController.bridge.Repair(true);

		// Init train station
		GameController.trainStation.Repair(true);
		GameController.trainStation.CallTrain();

		// Unlock all marks
		Shop.GetProducts<MapObject>().ForEach(si => si.Unlock());

		base.OnGamePostLoad();
	}

	// Initialize animals production
	private void StartAnimalProduction(FarmAnimal a) {
		if(Utils.RandomBool()) {
			// About half the animals eat after a delay of 0, 1 or 2 seconds. Every animal gets
			// OnLove with a random value from 1 to 5, and its food is collected.
			Invoke(() => a.Eat(), Random.Range(0, 3));
		}
		a.OnLove(false, Random.Range(1, 6));
		(a as ProducingAnimal).GetFood().Collect();
	}

	// Initialize pets
	private void InitPet(Pet pet) {
		pet.state.fun = Random.Range(0.3f, 0.7f);
		pet.state.health = Random.Range(0.3f, 0.7f);
		pet.state.fed = Random.Range(0.3f, 0.7f);
		pet.state.energy = Random.Range(0.3f, 0.7f);
	}

	private int GetCountForCollectible(CollectibleProduct cp) {
		if(fullUnlock.Contains(cp.GetType())) {
			return cp.GetTarget();
		}

		// The upper bound is excluded, so a collectible outside fullUnlock gets 0 to target minus
		// one and is never complete.
		return Random.Range(0, cp.GetTarget());
	}

	private void OnPlayerUpdated(Player player) {
		player.level = GameController.farmLevel;
	}

	protected override void OnDestroy() {
		base.OnDestroy();
		// Unsubscribing from the static event stops callbacks into a destroyed mode.
		PlayerManager.onPlayerUpdated -= OnPlayerUpdated;
	}
}
