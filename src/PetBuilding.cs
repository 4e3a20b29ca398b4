using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pet's building (house, pet shop). Pet buildings are saved in their own list, after the
/// pets.
/// </summary>
public abstract class PetBuilding : MapObject
{
	private static readonly List<PetBuilding> _all = new List<PetBuilding>();

	private int _currentLevel = 1;

	public static ICollection<PetBuilding> all
	{
		get { return _all; }
	}

	public string buildingName
	{
		get { return Building.TypeToName(GetType()); }
	}

	public int currentLevel
	{
		get { return _currentLevel; }
		set { _currentLevel = value; }
	}

	public override bool IsMovable()
	{
		return true;
	}

	public override void OnBeforeMapPlace()
	{
		base.OnBeforeMapPlace();
		if (!_all.Contains(this))
		{
			_all.Add(this);
		}
	}

	protected override void OnDropSuccessful()
	{
		base.OnDropSuccessful();
		Events.Trigger(GameEvent.Type.PET_BUILDING_FINISHED, this);
	}

	/// <summary>
	/// A building gone with its scene (a reload) is no longer listed.
	/// </summary>
	protected override void OnDestroy()
	{
		_all.Remove(this);
		base.OnDestroy();
	}

	public override void Dispose()
	{
		_all.Remove(this);
		base.Dispose();
	}

	/// <summary>
	/// Order: the base data, then the level.
	/// </summary>
	public override void WriteState(ES2Writer writer)
	{
		base.WriteState(writer);
		writer.Write(_currentLevel);
	}

	public override void ReadState(StateReader reader)
	{
		base.ReadState(reader);
		_currentLevel = reader.Read<int>();
		OnBeforeMapPlace();
	}
}
