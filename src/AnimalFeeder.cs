/*
 * Swipe handler for the Animals layer that feeds each swiped animal of the given type able to eat
 * one unit of its building's feed type. The unit is requested through IngredientsManager with this
 * panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AnimalFeeder : ObjectSwipeDetector {
	private Panel _panel;
	private Type _animalType;

	public AnimalFeeder(Panel panel, Type animalType) : base(LayerMask.GetMask("Animals")) {
		_panel = panel;
		_animalType = animalType;
	}

	protected override bool OnSwipe(GameObject obj) {
		ProducingAnimal animal = obj.GetComponent(_animalType) as ProducingAnimal;
		if (animal != null && animal.CanEat()) {
			Food food = Product.FromType<Food>(animal.building.GetFeedType());
			IngredientsManager.TryToUseIngredients(_panel, new Ingredient[] {
					new Ingredient(food.GetType(), 1)
				},
				delegate {
					animal.Eat(food);
					Storage.Remove(food.GetType());
					UIController.ShowProductToast(food.GetType(), 1, obj.transform.position);
				});
			actionPerformed = true;
			// Returns false once that feed's stock is zero; this is the only case that returns
			// false.
			return Storage.GetCount(food.GetType()) != 0;
		}
		return true;
	}
}
