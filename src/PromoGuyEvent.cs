/*
 * Timed promotion built from parameter data or restored from a save, holding an id, a list of item
 * types and a percentage discount. The id prefix selects decorations or treasure chests, which
 * decides the start day and where undiscounted prices come from. The window opens at a fixed hour
 * on the most recent matching day and lasts the given number of hours.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PromoGuyEvent : TimedEvent, SerializableObject
{
	private string _id;

	private List<Type> _items;

	private int _discount;

	private int _duration;

	public List<Type> items
	{
		get
		{
			return _items;
		}
	}

	public int discount
	{
		get
		{
			return _discount;
		}
	}

	public string id
	{
		get
		{
			return _id;
		}
	}

	public PromoGuyEvent(Dictionary<string, object> data)
		: base("PromoGuy")
	{
		_id = (string)data[Params.ID];
		_items = new List<Type>();
		Dictionary<string, object> dictionary = (Dictionary<string, object>)data[Params.ITEMS];
		// Only the keys of the items map are used, as type names; their values are ignored.
		foreach (string key in dictionary.Keys)
		{
			_items.Add(Type.GetType(key));
		}
		_discount = Convert.ToInt32(data[Params.DISCOUNT]);
		_startTime = ((!IsDecorationsPromo()) ? Utils.GetDateTimeForLast(PromoGuyEventController.PROMO_CHESTS_DAY_START) : Utils.GetDateTimeForLast(PromoGuyEventController.PROMO_DECOR_DAY_START));
		// Keeps the date and replaces the time of day with the event start hour.
		_startTime = new DateTime(_startTime.Year, _startTime.Month, _startTime.Day, PromoGuyEventController.EVENT_START_HOUR, 0, 0);
		_duration = Convert.ToInt32(data[Params.DURATION]);
		// The duration counts hours from the start.
		_endTime = _startTime.AddHours(_duration);
	}

	public PromoGuyEvent(StateReader reader)
		: base(string.Empty)
	{
		ReadState(reader);
	}

	public override string GetDescription()
	{
		return "Promo Guy Event Description";
	}

	public override string GetTitle()
	{
		return "Promo Guy Event Title";
	}

	public void End()
	{
		// Ends the event immediately by moving its end time to now.
		_endTime = Utils.CurrentTime();
	}

	public override bool Matches(TimedEvent other)
	{
		if (other is PromoGuyEvent)
		{
			PromoGuyEvent promoGuyEvent = (PromoGuyEvent)(object)other;
			// Events match by id alone.
			if (_id == promoGuyEvent.id)
			{
				return true;
			}
		}
		return false;
	}

	public bool IsDecorationsPromo()
	{
		return _id.StartsWith("decorations_");
	}

	public ProductCount GetOriginalPrice(Type type)
	{
		return (!IsDecorationsPromo()) ? TreasureChestsManager.GetTreasureChestPrice(type) : Shop.GetPrice(type);
	}

	public ProductCount GetDiscountedPrice(ProductCount originalPrice)
	{
		// Example: a price of 200 at a 25 percent discount gives RoundToInt(150) = 150 of the same
		// product.
		return new ProductCount(originalPrice.product, Mathf.RoundToInt((float)originalPrice.count * (1f - (float)discount / 100f)));
	}

	public ProductCount GetDiscountedPrice(Type type)
	{
		return GetDiscountedPrice(GetOriginalPrice(type));
	}

	public override void WriteState(ES2Writer writer)
	{
		base.WriteState(writer);
		writer.Write(_id);
		writer.Write(_duration);
		writer.Write(_discount);
		writer.Write(_items.Count);
		foreach (Type item in _items)
		{
			// Stored as full type names and read back with Type.GetType; the count is written
			// first so ReadState knows how many follow.
			writer.Write(item.ToString());
		}
	}

	public override void ReadState(StateReader reader)
	{
		base.ReadState(reader);
		_id = reader.Read<string>();
		_duration = reader.Read<int>();
		_discount = reader.Read<int>();
		_items = new List<Type>();
		int count = reader.Read<int>();
		for (int i = 0; i < count; i++)
		{
			_items.Add(Type.GetType(reader.Read<string>()));
		}
	}
}
