/*
 * Base panel for raising a building's storage capacity: subclasses supply the current and upgraded
 * capacity, the icon name and the upgrade action, and ApplyObject fills the view from the Building
 * it is given. The view shows both capacities and their difference, an upgrade button that is
 * interactable and pulsing only when the building is ready, and one row per upgrade ingredient.
 * Rushing a missing ingredient collects it and refreshes this panel.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;

// This is for Warehouse and Tank
public abstract class CapacityUpgradePanel : Panel
{
	protected Transform _content;

	protected Button _buttonUpgrade;

	protected Text _upgradeToText;

	private Text _capacityStat;

	private Text _capacityUpgradeStat;

	private Image _capacityIcon;

	private Building _building;

	protected override void Awake() {
		base.Awake ();
		// Children are looked up by fixed paths, so the prefab needs exactly this hierarchy.
		_content = transform.Find ("Wrapper/Content");
		_buttonUpgrade = transform.Find ("Wrapper/Content/UpgradeButton").GetComponent<Button>();
		Utils.SetListener (_buttonUpgrade.onClick, UpgradeCapacity);
		_upgradeToText = transform.Find ("Wrapper/Indicator/Text").GetComponent<Text> ();
		_capacityStat = transform.Find ("Wrapper/Indicator/Stats/Capacity/Label").GetComponent<Text> ();
		_capacityUpgradeStat = transform.Find ("Wrapper/Indicator/Stats/Capacity/LabelUpgrade").GetComponent<Text> ();
		_capacityIcon = transform.Find ("Wrapper/Indicator/Stats/Capacity/Image").GetComponent<Image> ();
	}

	protected override void ApplyObject(object obj) {
		// A non-Building argument gives null here, and the steps below then fail.
		_building = obj as Building;
		// initialize warehouse stats
		int currentCapacity = GetCapacity ();
		int upgradedCapacity = GetUpgradedCapacity ();

		_capacityStat.text = currentCapacity.ToString();
		UIController.DisplaySprite (GetCapacityIconName (), _capacityIcon);

		bool isNextUpgradePossible = _building.IsFurtherUpgradePossible ();
		if (isNextUpgradePossible) {
			_upgradeToText.text = string.Format (Utils.GetLocalized ("Panel.StorageUpgrade.UpgradeTo"), upgradedCapacity);
		} else {
			// At the last level the level is shown instead of a target capacity, and the
			// difference label is hidden below.
			_upgradeToText.text = Utils.GetLocalized ("UI.Level", _building.currentLevel);
		}
		// Example: a capacity of 50 that becomes 75 after the upgrade shows +25.
		_capacityUpgradeStat.text = string.Format("+{0}", upgradedCapacity - currentCapacity);
		_capacityUpgradeStat.gameObject.SetActive (isNextUpgradePossible);

		_buttonUpgrade.interactable = _building.IsReadyForUpgrade();
		_buttonUpgrade.GetComponent<ButtonTransitionAnimator> ().SetPulseEnabled (_buttonUpgrade.interactable);
		SetTitle(string.Format(Utils.GetLocalized("Panel.StorageUpgrade.Title"), _building.buildingName));

		List<Ingredient> ingredients = _building.GetUpgradeIngredients ();
		for (int i = 0; i < ingredients.Count; i++)
		{
			Ingredient ingredient = ingredients [i];
			// Rows are matched by index, so the first children of Content must be ListItem rows,
			// at least one per ingredient.
			ListItem item = _content.GetChild(i).GetComponent<ListItem>();
			UIController.DisplaySprite (ingredient.type, item.GetCachedComponent<Image>("Image"));
			RushButton rushPanel = item.GetCachedComponent<RushButton>("RushButton");
			Text text = item.GetCachedComponent<Text>("Text");
			Ingredient.FormatQuantity (ingredient, text);
			// The gem value is truncated to an int before multiplying: 3 missing at a value of 2.5
			// cost 3 × 2 = 6.
			rushPanel.rushPriceAmount = ingredient.MissingCount () * (int)ingredient.product.GetGemsValue ();
			var ingredientCanBePurchased = ingredient.CanSpend();
			rushPanel.gameObject.SetActive(!ingredientCanBePurchased);
			item.GetCachedComponent<Image>( "Check").gameObject.SetActive(ingredientCanBePurchased);
			// ingredient is declared inside the loop, so each row's rush and tooltip use their own
			// ingredient.
			rushPanel.onRush = price => {
				MyGameAnalytics.LogResourceSpend(price, MyGameAnalytics.RESOURCE_FLOW_WAY.BuildingUpgrade);
				OnIngredientPurchased(ingredient);
			};
			item.onTooltip = (li) => {
				Tooltip.Show(li.transform as RectTransform, ingredient.product.GetName(), ingredient.product.GetDescription());
			};
		}
	}

	protected abstract void UpgradeCapacity ();

	protected abstract int GetCapacity();

	protected abstract int GetUpgradedCapacity ();

	protected abstract string GetCapacityIconName ();

	private void OnIngredientPurchased(Ingredient ingredient) {
		Storage.ForType (ingredient.type).AwakeForceMode ();
		new ProductCount (ingredient.type, ingredient.MissingCount ()).CollectAndAnimate ();
		Refresh ();
		// The parent, when the panel was opened from one (a tap on the barn or silo opens it alone),
		// is refreshed only once every ingredient is in hand, so its view can show the building as ready.
		if (_building.IsReadyForUpgrade () && _parent != null) {
			_parent.Refresh();
		}
	}
}
