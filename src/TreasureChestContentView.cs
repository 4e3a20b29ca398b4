using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// View to display a treasure chest info. List its content:
/// - Image and name of the chest
/// - Max number of cards in chest
/// - Maximum number of each type of card
/// - Number of random cards
/// </summary>
public class TreasureChestContentView : View {
	private Text _treasureChestTypeText;
	private Transform _treasureChestImage;
	private Text _containsText;
	private Image[] _treasuresImages;
	private Text[] _treasuresQuantities;
	private Text _maxCardsText;
	private Text _cardsCountText;
	private Text _randomCardsText;

	/// <summary>
	/// Initializes the view.
	/// </summary>
	private void Awake() {
		_treasureChestImage = this.transform.Find("ChestImage");

		Transform t = this.transform.Find("Panel/Wrapper");

		// Images and texts are matched by index, so the wrapper must keep one Text per Image, in
		// the same order.
		_treasuresImages = t.GetComponentsInChildren<Image>();
		_treasuresQuantities = t.GetComponentsInChildren<Text>();
		_maxCardsText = this.transform.Find("CardsPanel/MaxLabel").GetComponent<Text>();
		_cardsCountText = this.transform.Find("CardsPanel/CardsCountLabel").GetComponent<Text>();
		_randomCardsText = this.transform.Find("CardsPanel/RandomCardsLabel").GetComponent<Text>();
	}

	/// <summary>
	/// Initializes the view with the provided chest info.
	/// </summary>
	/// <param name="obj">The <see cref="Type"/> of chest to display information from.</param>
	protected override void ApplyObject(object obj) {
		Type t = (Type)obj;
		
		// First, hide all elements
		_treasuresImages.ForEach(img => img.gameObject.SetActive(false));
		_treasuresQuantities.ForEach(qt => qt.gameObject.SetActive(false));

		// Then, initialize chest image
		TreasureChest.SetImage(t, _treasureChestImage);

		// Then, initialize the chest histogram
		Dictionary<Type, int[]> histogram = TreasureChestsManager.GetContentHistogram(t);
		
		int trIndex = 0;
		int totalCards = 0;
		foreach (KeyValuePair<Type, int[]> kvp in histogram) {
			// Is it a card?
			if (typeof(CollectibleItem).IsAssignableFrom(kvp.Key)) {
				totalCards += kvp.Value[1];
				continue;
			}

            // Is it a tool?
            if (typeof(FishingTool).IsAssignableFrom(kvp.Key)) {                
                continue;
            }

            // Is a valid product for the content?
            // Set the product image
            Image img = _treasuresImages[trIndex];
			UIController.DisplaySprite(kvp.Key, img);
			
			img.gameObject.SetActive(true);

			// Set the quantity value
			if (kvp.Value[0] == kvp.Value[1]) {
				_treasuresQuantities[trIndex].text = kvp.Value[0].ToString();
			} else {
				_treasuresQuantities[trIndex].text = string.Format("{0} - {1}", kvp.Value[0], kvp.Value[1]);
			}
			
			_treasuresQuantities[trIndex].gameObject.SetActive(true);

			if (img.gameObject.activeSelf) {
				ListItem item = _treasuresImages[trIndex].GetComponent<ListItem>();
				
				item.dragEnabled = false;
				// The lambda captures kvp, so each tooltip names the product shown in its own
				// slot.
				item.onTooltip = delegate (ListItem li) {
					Tooltip.Show(li.transform as RectTransform, Product.GetName(kvp.Key), Product.GetDescription(kvp.Key));
				};
			}

			trIndex++;
		}
		
		// First init cards count
		_cardsCountText.text = string.Format("{0}x", Mathf.RoundToInt(totalCards / 3));

		// Add some extra texts
		_maxCardsText.text = Utils.GetLocalized("UI.Max");
		_randomCardsText.text = Utils.GetLocalized("UI.RandomCards");
	}
}
