/*
 * Builds four catalogue pages of shop entries: production buildings, animals, crops and specials.
 * Each entry pairs a type with the minimum farm level that unlocks it. Pages and their entries are
 * built once, in the constructor, and each page's entries are sorted by that level. Unlock counts
 * and progress are recomputed on every read against the current farm level.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class FarmerAtlas {

	Page[] _pages;
	const int PAGES_COUNT = 4;

	public FarmerAtlas() {
		_pages = new Page[PAGES_COUNT];
		for (int i = 0; i < PAGES_COUNT; ++i)
			_pages[i] = new Page(i);
	}

	public Page[] pages {
		get { return _pages; }
	}

	public class Page {
		private string _labelKey;
		private List<Item> _items;
		private int _collected;

		/// <summary>
		/// Page numbers 0 to 3 each pick a label key and a source list, and the atlas constructor
		/// passes exactly these.
		/// </summary>
		public Page(int pageNumber) {
			if (pageNumber == 0) {
				_labelKey = "HintsPanel.BuildingsInfo.Title";
				_items = Shop.GetProducts(typeof(ProductionBuilding)).Select(
					item => new Item(item.type, item.minLevel)).ToList();
			} else if (pageNumber == 1) {
				_labelKey = "UI.Animals";
				_items = Shop.GetProducts(typeof(Animal)).Select(
					item => new Item(item.type, item.minLevel)).ToList();
			} else if (pageNumber == 2) {
				_labelKey = "UI.Crops";
				_items = Shop.crops.Select(
					type => new Item(type, Product.GetParameter<int>(type, Params.MIN_FARM_LEVEL))).ToList();
			} else if (pageNumber == 3) {
				_labelKey = "UI.Special";
				_items = Shop.specials.Select(
					type => new Item(type, Building.GetParameter<int>(type, Params.MIN_FARM_LEVEL))).ToList();
			}
			// Sorting goes through Item.CompareTo, so entries come out in ascending minimum level;
			// List.Sort is unstable, so entries with equal levels may appear in any order.
			_items.Sort();
		}

		public string labelKey {
			get { return _labelKey; }
		}

		public List<Item> items {
			get { return _items; }
		}

		public int collected {
			// An item counts once its level is at or below the current farm level, so this value
			// rises as the farm levels up.
			get { return _items.Count(item => item.IsUnlocked()); }
		}

		public float progress {
			// For example, 3 unlocked items out of 12 gives 0.25.
			get { return (float)collected / _items.Count; }
		}
	}

	public class Item : IComparable<Item>{
		private Type _type;
		private int _minLevel;

		public Item(Type type, int minLevel) {
			_type = type;
			_minLevel = minLevel;
		}

		public bool IsUnlocked() {
			return _minLevel <= GameController.farmLevel;
		}

		public int CompareTo(Item other) {
			return _minLevel.CompareTo(other._minLevel);
		}

		public Type type {
			get { return _type; }
		}
	}
}
