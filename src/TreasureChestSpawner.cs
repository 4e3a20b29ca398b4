using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The treasure chests that one map object (home, cinema...) has put on the map beside it. The
/// chest types are saved, so unopened chests come back after a restart.
/// </summary>
public class TreasureChestSpawner
{
	private const string PREFAB_PATH = "Prefabs/TreasureChests/";
	private const float SPAWN_DISTANCE = 1.5f;

	private readonly Transform _owner;
	private readonly List<TreasureChest> _chests = new List<TreasureChest>();

	public TreasureChestSpawner(Transform owner)
	{
		_owner = owner;
	}

	public List<TreasureChest> chests
	{
		get { return _chests; }
	}

	/// <summary>
	/// Puts a chest of the given type in front of the owner; chests already there push the new one
	/// further to the side. Restored chests (notify false) raise no TREASURE_CHEST_SPAWNED.
	/// </summary>
	public void Spawn(Type chestType, bool notify = true)
	{
		GameObject go = ObjectPool.GetObject<GameObject>(PREFAB_PATH + chestType.Name);
		TreasureChest chest = go.GetComponent(chestType) as TreasureChest;
		if (chest == null)
		{
			chest = go.AddComponent(chestType) as TreasureChest;
		}
		go.transform.position = _owner.position + _owner.forward * SPAWN_DISTANCE + _owner.right * (_chests.Count * SPAWN_DISTANCE * 0.5f);
		chest.spawner = this;
		_chests.Add(chest);
		if (notify)
		{
			Events.Trigger(GameEvent.Type.TREASURE_CHEST_SPAWNED, chest);
		}
	}

	public void Remove(TreasureChest chest)
	{
		_chests.Remove(chest);
	}

	/// <summary>
	/// Takes every chest off the map without opening it.
	/// </summary>
	public void Clear()
	{
		foreach (TreasureChest chest in _chests.ToArray())
		{
			chest.spawner = null;
			chest.Dispose();
		}
		_chests.Clear();
	}

	/// <summary>
	/// Order: the chest count, then each chest's type name.
	/// </summary>
	public void WriteState(ES2Writer writer)
	{
		writer.Write(_chests.Count);
		foreach (TreasureChest chest in _chests)
		{
			writer.Write(chest.GetType().Name);
		}
	}

	public void ReadState(StateReader reader)
	{
		Clear();
		int count = reader.Read<int>();
		for (int i = 0; i < count; i++)
		{
			Spawn(Type.GetType(reader.Read<string>()), false);
		}
	}
}
