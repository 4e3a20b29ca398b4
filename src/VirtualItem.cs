/*
 * Describes a purchasable bundle of products with its store id, level and season gates and prices.
 * ApplyProduct takes the price from the store, or from a default table in the editor, and
 * RecalculateRealMoneyValue then derives a higher "real value" price from the gem worth of the
 * contents, written in the same localized format.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Purchasing;
using System.Linq;

public class VirtualItem
{
	private string _id;
	private string _iapId;
	private List<ProductCount> _items;
	private int _minLevel;
	private bool _unlocksVIP;
	private string _title;
	string _description;

	private float _price;
	private float _realValuePrice;
	private string _priceLocalized = "$0.03";
	private string _realValuePriceLocalized;
	private OfferType _offerType;

	private DateTime _seasonStartTime;
	private DateTime _seasonEndTime;

	public VirtualItem(string id, string iapId, ProductCount item) : this(id, iapId, new List<ProductCount>() {item}) { }
	/// <summary>
	/// The default season runs from DateTime.MinValue to MaxValue, so items without one always pass
	/// the season check.
	/// </summary>
	public VirtualItem(string id, string iapId, List<ProductCount> items, int minLevel = 0) : this(id, iapId, items, minLevel, DateTime.MinValue, DateTime.MaxValue) { }

	public VirtualItem(string id, string iapId, List<ProductCount> items, int minLevel, DateTime seasonStart, DateTime seasonEnd)
	{
		_id = id;
		_iapId = iapId;
		_items = items;
		// Sorts the caller's list in place, which also fixes which item the amount property reads.
		_items.Sort((ProductCount pc1, ProductCount pc2) => { return pc1.CompareTo(pc2); });
		_minLevel = minLevel;
		_offerType = IAPDefinitions.GetOfferType(id);
		_seasonStartTime = seasonStart;
		_seasonEndTime = seasonEnd;
	}

	public VirtualItem MakePromo(string iapId)
	{
		// Passes the same list object, so the promo and the original share one item list; the
		// "_promo" suffix is what IsPromo looks for.
		var item = new VirtualItem(_id + "_promo", iapId, _items, _minLevel, _seasonStartTime,
			_seasonEndTime);
		return item;
	}

	public void ApplyProduct(UnityEngine.Purchasing.Product product)
	{
		if (Application.isEditor)
		{
			_price = IAPDefinitions.defaultPrices[iapId];
			// In the editor a default price such as 4.99 becomes "$4.99".
			_priceLocalized = "$" + price.ToString("N2");
		}
		else
		{
			_price = (float) product.metadata.localizedPrice;
			_priceLocalized = product.metadata.localizedPriceString;
		}

		// The real value equals the price until RecalculateRealMoneyValue runs.
		_realValuePrice = _price;
		_realValuePriceLocalized = _priceLocalized;
		_title = product.metadata.localizedTitle;
		_description = product.metadata.localizedDescription;
	}

	public void RecalculateRealMoneyValue(float gemPrice)
	{
		// Gem values are summed over the items, multiplied by their counts and rounded up, then
		// converted to money with gemPrice.
		var gemsValue = Mathf.CeilToInt(items.Sum(pc => pc.product.GetGemsValue()*pc.count));
		_realValuePrice = Utils.RoundPrice99(gemsValue*gemPrice);
		var value = _realValuePrice.ToString();
		if (_priceLocalized.Contains(","))
			value = value.Replace(".", ",");

		// Each run of digits with an optional separator is replaced; for example "4,99 €" with a
		// value of 9.99 becomes "9,99 €", because a comma in the original turns the dot into a
		// comma.
		_realValuePriceLocalized = _priceRegex.Replace(_priceLocalized, value);
	}

	public bool CanAppear()
	{
		var now = Utils.CurrentTime();
		// The season end is exclusive and the start inclusive.
		return GameController.farmLevel >= minLevel && now >= _seasonStartTime && now < _seasonEndTime;
	}

	public string id
	{
		get { return _id; }
	}

	public string iapId
	{
		get { return _iapId; }
	}

	public int amount
	{
		// Count of the first item after sorting; throws on an empty list.
		get { return _items[0].count; }
	}

	public string description
	{
		get { return _description; }
	}

	public float price
	{
		get { return _price; }
	}

	public string priceLocalized
	{
		get { return _priceLocalized; }
	}

	public float realValuePrice
	{
		get { return _realValuePrice; }
	}

	public string realValuePriceLocalized
	{
		get { return _realValuePriceLocalized; }
	}

	public string title
	{
		get { return _title; }
	}

	public bool unlocksVIP
	{
		get { return _unlocksVIP; }
	}

	public List<ProductCount> items
	{
		get { return _items; }
	}

	public int minLevel
	{
		get { return _minLevel; }
	}

	public OfferType offerType
	{
		get { return _offerType; }
	}

    public bool IsPromo()
    {
        return id.Contains("_promo");
    }

    /// <summary>
    /// Needs at least two digits, so a single-digit price such as "$5" is left unchanged.
    /// </summary>
    private static Regex _priceRegex = new Regex(@"[0-9]+(,|\.)?[0-9]+");
}
