using UnityEngine;
using System;

/// <summary>
/// A timed discount on one store item, lasting a number of hours from its start.
/// </summary>
public class IAPDiscount : TimedEvent, SerializableObject {
	private string _id;
	private VirtualItem _item;
	private int _duration;
	private int _minLevel;

	public IAPDiscount(VirtualItem item, DateTime startTime, int duration) : base("IAPDiscount") {
		_id = item.id;
		_item = item;
		_startTime = startTime;
		_duration = duration;
		// Duration is in hours; e.g. 48 from noon ends two days later at noon.
		_endTime = _startTime.AddHours(_duration);
		_minLevel = item.minLevel;
	}

	public IAPDiscount(StateReader reader) : base(string.Empty) {
		ReadState(reader);
	}

	public void AdjustStartTime(DateTime startTime) {
		this.startTime = startTime;
		_endTime = startTime.AddHours(_duration);
	}

	/// <summary>
	/// Manual ending.
	/// </summary>
	public void End() {
		_endTime = Utils.CurrentTime();
	}

	/// <summary>
	/// Check if given TimedEvent is equal to this.
	/// </summary>
	public override bool Matches(TimedEvent other) {
		if(other is IAPDiscount) {
			// Two discounts match when they share an id and a start time.
			return ((other as IAPDiscount)._id.Equals(_id)) && other.startTime == startTime;
		}		
		return false;
	}

	//--- PROPERTIES ---
	public VirtualItem item {
		get { return _item; }
	}

	public int bonus {
		// Value-to-price ratio as a percentage, rounded through Utils.RoundOff with 10; e.g. value
		// 15 at price 10 gives 150.
		get { return Utils.RoundOff(Mathf.RoundToInt((item.realValuePrice / item.price) * 100f), 10); }
	}

	public int minLevel {
		get { return _minLevel; }
	}

	public string id {
		get { return _id; }
	}

	//--- ES2 SERIALIZABLE INTERFACE ---
	public override void WriteState(ES2Writer writer) {
		// Fields are written in this exact order and ReadState reads them back in the same order.
		base.WriteState(writer);	// Base class always first!
		writer.Write(_item.id);
		writer.Write(_duration);
		writer.Write(_endTime.Ticks);
		writer.Write(_minLevel);
		writer.Write(_id);
	}

	public override void ReadState(StateReader reader) {
		base.ReadState(reader);
		string itemId = reader.Read<string>();
		_duration = reader.Read<int>();
		_endTime = new DateTime(reader.Read<long>());
		// Saves from before version 107 lack these fields and fall back to 0 and null.
		_minLevel = reader.ReadAfterVersion(107, 0);
		_id = reader.ReadAfterVersion<string>(107, null);

		// Make sure item still exists, otherwise create an empty virtual item and expire this event.
		UpdateItem(itemId);
	}

	/// <summary>
	/// Must be called every time the store is initialized so the permanent special offers are linked to the newly copied store items.
	/// </summary>
	public void UpdateItem() {
		UpdateItem(_item.id);
	}

	/// Internal method used by ReadState() as well as the exposed UpdateItem() method.
	private void UpdateItem(string id) {
		_item = GameController.store.GetItem(id);

		if(_item == null) {
			_item = new VirtualItem(id, id, ProductCount.Coins(1));	// Workaround to avoid null reference on methods below
			_endTime = Utils.CurrentTime();	// Immediately end this event so it won't be displayed
		}
	}

	/// <summary>
	/// Get this IAP's title
	/// </summary>
	/// <returns>The title</returns>
	public override string GetTitle()
	{
		if(item.IsPromo())
		{
			return Utils.GetLocalized(string.Format("IAP.{0}.Desc", item.id.Substring(0, _item.id.Length - IAPDefinitions.promo.Length)));	// Remove promo tag
		}
		else
		{
			return Utils.GetLocalized(string.Format("IAP.{0}.Desc", item.id));
		}
	}

	/// <summary>
	/// Get this SpecialEvent's description
	/// </summary>
	/// <returns>The description</returns>
	public override string GetDescription()
	{
		return "Discount";
	}
}
