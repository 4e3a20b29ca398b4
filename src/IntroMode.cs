/*
 * Runs the intro scene (scene 3) as an extra game mode. On load it starts animal, building, tree
 * and field production so the farm looks active. The post-initialize step brings the tractor,
 * silo, barn and home to level 1. After load it adds the intro UI layer and starts the sequence.
 * When INTRO_FINISHED fires, it clears the map's children, restores destroyed obstacles and
 * replants the fields.
 */
using System;
using System.Linq;
using System.Collections;
using UnityEngine;

public class IntroMode : AdditionalGameMode {
	public override int GetSceneNumber() {
	    return 3;
	}

	protected override void OnGameLoaded () {
		base.OnGameLoaded ();
		Events.Register (OnIntroFinished, GameEvent.Type.INTRO_FINISHED);
		GameController.animals.Where (a => a is ProducingAnimal).ForEach (StartAnimalProduction);

		// Only buildings above level 0 start, and each always runs its first recipe.
		GameController.buildings.Where (a => a is QueuedProductionBuilding && a.currentLevel > 0).ForEach (b => {
			Recipe r = ((QueuedProductionBuilding)b).GetRecipes ().First ();
			((QueuedProductionBuilding)b).productionController.StartProduction (r);
		});
		GameController.buildings.Where (a => a is FruitTree).ForEach (tree => {
			ProductionController pc = ((FruitTree)tree).productionController;
			pc.StartProduction (pc.currentRecipe);
		});
		GameController.buildings.Where (a => a is Field).ForEach (b => {
			Field field = b as Field;
			// Fields with a negative default index stay empty. The others are planted and then
			// rushed, so they are immediately ready.
			if (field.defaultTypeIndex >= 0) {
				field.productionController.StartProduction (field.GetRecipes ().ElementAt (field.defaultTypeIndex));
				field.productionController.RushProduction (null);
			}
		});
	}

	protected override IEnumerator PostInitializeGameMode () {
		// Cheat all ready from beginning
		yield return FindObjectOfType<Tractor> ().UpgradeTo (1);
		yield return GameController.siloBuilding.UpgradeTo (1);
		yield return GameController.barnBuilding.UpgradeTo (1);
		yield return GameController.home.UpgradeTo (1);
	}

	private void OnIntroFinished (GameEvent ev) {
		Transform mapTransform = GameController.map.transform;
		// Iterating from the last child down keeps the remaining indices valid while children are
		// removed. MapObjects are disposed; other children are destroyed.
		for (int i = mapTransform.childCount - 1; i >= 0; i--) {
			MapObject mo = mapTransform.GetChild(i).GetComponent<MapObject>();
			if (mo != null) {
				mo.Dispose ();
			} else {
				Destroy (mapTransform.GetChild(i).gameObject);				
			}
		}

		// Activate pruned obstacles
		GameController.obstacles.Values.ForEach (os => { if (os.isDestroyed) os.SetPresent (); });

		// Plant all fields
		GameController.buildings.Where (a => a is Field).ForEach (b => {
			Field field = b as Field;
			if (field.defaultTypeIndex >= 0) {
				field.productionController.StartProduction (field.GetRecipes ().ElementAt (field.defaultTypeIndex));
				field.productionController.RushProduction (null);
			}
		});
	}

	protected override void OnGamePostLoad () {
		GameObject introLayer = ObjectPool.GetObject<GameObject> ("Prefabs/UI/IntroLayer");
		// Passing false keeps the layer's local layout instead of its world position under the
		// canvas.
		introLayer.transform.SetParent(UIController.canvas.transform, false);

		IntroSequenceController isc = Utils.GetOrAddComponent<IntroSequenceController> (introLayer);
		isc.LaunchIntro ();

		base.OnGamePostLoad ();
	}

	/// <summary>
	/// Each animal eats and starts walking after its own random delay of 0 to 1 second.
	/// </summary>
	private void StartAnimalProduction (FarmAnimal a) {
		Invoke (delegate {
			a.Eat(null);
			a.movement.Walk ();
		}, UnityEngine.Random.Range(0f, 1f));
	}
}
