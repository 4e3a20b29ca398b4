using System;

/// <summary>
/// A sickness of a farm building's animals, saved with the farm: the building type it is on, when
/// it started and whether it was cured.
/// </summary>
public class Virus : SerializableObject
{
	private Type _target;
	private DateTime _startTime;
	private bool _cured;

	public void WriteState(ES2Writer writer)
	{
		writer.Write(_target != null ? _target.Name : string.Empty);
		writer.Write(_startTime.Ticks);
		writer.Write(_cured);
	}

	public void ReadState(StateReader reader)
	{
		_target = Type.GetType(reader.Read<string>());
		_startTime = new DateTime(reader.Read<long>());
		_cured = reader.Read<bool>();
	}
}
