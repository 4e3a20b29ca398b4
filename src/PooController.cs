/*
 * Keeps a capped set of animal droppings on the farm, spawning them on a timer while the local
 * player is on their own farm and catching up for the time spent away on each load. Positions of
 * droppings on the own farm are saved, and collecting them there raises a counter that decides how
 * many appear when the current player is not the local one. Spawned objects come from an object
 * pool and are tracked so that each reload returns them before spawning again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PooController : LazyMonoBehaviour, SerializableObject
{
	/// <summary>
	/// Every pooled dropping object currently placed, from either branch of OnGameLoaded; Cleanup
	/// returns them all to the pool.
	/// </summary>
	private List<GameObject> _allPoos = new List<GameObject>();

	/// <summary>
	/// Saved positions of droppings on the player's own farm; its size is what SpawnAnimalPoo
	/// checks against the cap.
	/// </summary>
	private List<Vector3> _poos = new List<Vector3>();

	private int _pooAbsenceDelay;

	private int _pooIngameDelay;

	private int _poosMax;

	private DateTime _lastPooDate;

	/// <summary>
	/// Raised when droppings are collected on the own farm and lowered, never below zero, when they
	/// are collected elsewhere; clamped again before use.
	/// </summary>
	private int _poosToSpawnOnOtherFarm;

	private Action _spawnPooAction;

	protected override void Awake()
	{
		base.Awake();
		GameSerializer.RegisterController(this, true);
	}

	protected override void OnGameInitialized()
	{
		base.OnGameInitialized();
		_lastPooDate = Utils.CurrentTimeUtc();
	}

	protected override void InitRemoteProperties()
	{
		base.InitRemoteProperties();
		_pooAbsenceDelay = Params.GetGeneralGameParam<int>("POO_ABSENCE_DELAY");
		_pooIngameDelay = Params.GetGeneralGameParam<int>("POO_INGAME_DELAY");
		_poosMax = Params.GetGeneralGameParam<int>("POOS_MAX");
	}

	protected override void OnGameLoaded()
	{
		base.OnGameLoaded();
		// Objects from a previous load go back to the pool first, so reloading does not place
		// duplicates.
		Cleanup();
		if (GameController.playerManager.IsCurrentPlayerMe())
		{
			foreach (Vector3 poo in _poos)
			{
				InstantiatePoo(poo);
			}
			AddPoosOnComeBack();
			_spawnPooAction = delegate
			{
				SpawnAnimalPoo(true, true);
			};
			InvokeRepeating(_spawnPooAction, _pooIngameDelay, _pooIngameDelay, 0f);
		}
		else
		{
			CancelInvoke(_spawnPooAction);
			_poosToSpawnOnOtherFarm = ClampPoosToSpawn(_poosToSpawnOnOtherFarm);
			for (int i = 0; i < _poosToSpawnOnOtherFarm; i++)
			{
				SpawnAnimalPoo(false, false);
			}
		}
	}

	private void Cleanup()
	{
		for (int i = _allPoos.Count - 1; i >= 0; i--)
		{
			GameObject poo = _allPoos[i];
			ObjectPool.Dispose(poo, 0f);
			_allPoos.Remove(poo);
		}
	}

	private void AddPoosOnComeBack()
	{
		DateTime now = Utils.CurrentTimeUtc();
		TimeSpan timeAway = now.Subtract(_lastPooDate);
		// Example: 3600 seconds away with a 600-second delay gives 6, which is then clamped to the
		// cap and the animal count.
		int poosToSpawn = Mathf.FloorToInt(Convert.ToSingle(timeAway.TotalSeconds) / (float)_pooAbsenceDelay);
		poosToSpawn = ClampPoosToSpawn(poosToSpawn);
		for (int i = 0; i < poosToSpawn; i++)
		{
			SpawnAnimalPoo(false, true);
		}
		_lastPooDate = now;
	}

	private int ClampPoosToSpawn(int amount)
	{
		int poos = Mathf.Clamp(amount, 0, _poosMax);
		// Never more than one dropping per animal, e.g. a cap of 10 with 4 animals allows at most
		// 4.
		return Mathf.Clamp(poos, 0, GameController.animals.Count);
	}

	private void SpawnAnimalPoo(bool withAnim, bool playersFarm)
	{
		// There is no animal to place it behind, or the saved list is already at the cap.
		if (GameController.animals.Count <= 0 || _poos.Count >= _poosMax)
		{
			return;
		}
		int index = UnityEngine.Random.Range(0, GameController.animals.Count);
		FarmAnimal farmAnimal = GameController.animals[index];
		// Half a unit behind the chosen animal.
		Vector3 pooPosition = farmAnimal.transform.position - farmAnimal.transform.forward * 0.5f;
		if (withAnim)
		{
			farmAnimal.MakePoo();
			_lastPooDate = Utils.CurrentTimeUtc();
		}
		// With animation the object appears 1.5 seconds later, after the animal's action starts;
		// otherwise it appears at once.
		Invoke(delegate
		{
			InstantiatePoo(pooPosition);
		}, (!withAnim) ? 0f : 1.5f);
		if (playersFarm)
		{
			// Recorded right away, before the delayed object exists, so it is saved and counted
			// against the cap immediately.
			_poos.Add(pooPosition);
		}
	}

	public void CollectPoo(Poo poo)
	{
		if (GameController.playerManager.IsCurrentPlayerMe())
		{
			// Removes the first saved entry equal to the collected object's position.
			_poos.Remove(poo.transform.position);
			_poosToSpawnOnOtherFarm++;
		}
		else
		{
			_poosToSpawnOnOtherFarm = Mathf.Max(0, _poosToSpawnOnOtherFarm - 1);
		}
		Events.Trigger(GameEvent.Type.POO_COLLECTED, poo);
	}

	private void InstantiatePoo(Vector3 position)
	{
		ObjectPool.GetObjectAsync<GameObject>(Prefabs.POO, delegate(GameObject p)
		{
			p.transform.position = position;
			_allPoos.Add(p);
		});
	}

	public void WriteState(ES2Writer writer)
	{
		writer.Write(_poos);
		writer.Write(_poosToSpawnOnOtherFarm);
		// Write order must match ReadState: the list, then the counter, then the ticks.
		writer.Write(_lastPooDate.Ticks);
	}

	public void ReadState(StateReader reader)
	{
		_poos = reader.reader.ReadList<Vector3>();
		_poosToSpawnOnOtherFarm = reader.Read<int>();
		_lastPooDate = new DateTime(reader.Read<long>());
	}
}
