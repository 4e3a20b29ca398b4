using System;

/// <summary>
/// A timed event that multiplies a reward of a farm feature: bonusType (coins or experience) of
/// the orders of bonusFeature (the delivery truck or the tractor) grows by bonusValue. The event's
/// bonus type reads "&lt;feature&gt;:&lt;reward type&gt;".
/// </summary>
public class GlobalBonus : TimedEvent
{
	private Type _bonusFeature;
	private Type _bonusType;
	private float _bonusValue;

	public GlobalBonus(GlobalEventInfo info) : base(info.eventType)
	{
		_startTime = Utils.ParseDate(info.startDate);
		_endTime = Utils.ParseDate(info.endDate);
		_bonusValue = info.bonus;
		SetTypes(info.bonusType);
	}

	public GlobalBonus(StateReader reader) : base(string.Empty)
	{
		ReadState(reader);
	}

	private void SetTypes(string types)
	{
		string[] parts = (types ?? string.Empty).Split(':');
		_bonusFeature = Type.GetType(parts[0].Trim());
		_bonusType = parts.Length > 1 ? Type.GetType(parts[1].Trim()) : typeof(Coins);
	}

	public Type bonusFeature
	{
		get { return _bonusFeature; }
	}

	public Type bonusType
	{
		get { return _bonusType; }
	}

	public float bonusValue
	{
		get { return _bonusValue; }
	}

	public override string GetTitle()
	{
		return Utils.GetLocalized(string.Format("GlobalBonus.{0}", _bonusType != null ? _bonusType.Name : string.Empty));
	}

	public override string GetDescription()
	{
		return Utils.GetLocalized(string.Format("GlobalBonus.{0}.Description", _bonusType != null ? _bonusType.Name : string.Empty), _bonusValue);
	}

	public override void WriteState(ES2Writer writer)
	{
		base.WriteState(writer);
		writer.Write((_bonusFeature != null ? _bonusFeature.Name : string.Empty) + ":" + (_bonusType != null ? _bonusType.Name : string.Empty));
		writer.Write(_bonusValue);
	}

	public override void ReadState(StateReader reader)
	{
		base.ReadState(reader);
		SetTypes(reader.Read<string>());
		_bonusValue = reader.Read<float>();
	}
}
