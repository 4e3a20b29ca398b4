/*
 * Swipe handler for the Animals layer. It collects the product of each swiped animal of the given
 * type whose product is ready, sets actionPerformed, and always keeps the swipe going.
 */
using System;
using UnityEngine;

public class AnimalCollector : ObjectSwipeDetector {
	private Type _animalType;

	public AnimalCollector(Type animalType) : base(LayerMask.GetMask("Animals")) {
		_animalType = animalType;
	}

	protected override bool OnSwipe(GameObject obj) {
		ProducingAnimal animal = obj.GetComponent(_animalType) as ProducingAnimal;
		if (animal != null && animal.productionController.IsProductReady()) {
			animal.CollectProduct();
			actionPerformed = true;
		}
		return true;
	}
}
