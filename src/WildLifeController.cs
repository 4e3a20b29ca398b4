using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the wild animals of the farm (birds with treasure) while they are there.
/// </summary>
public class WildLifeController : MonoBehaviour
{
	private static WildLifeController _instance;
	private readonly List<WildAnimal> _animals = new List<WildAnimal>();

	public static WildLifeController instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<WildLifeController>();
				if (_instance == null)
				{
					_instance = new GameObject("WildLifeController").AddComponent<WildLifeController>();
				}
			}
			return _instance;
		}
	}

	IEnumerator Start()
	{
		_animals.AddRange(FindObjectsOfType<WildAnimal>());
		// Once the farm is loaded, every bird carries a treasure: a random storage product of the farm's level.
		yield return new WaitUntil(() => LazyMonoBehaviour.isGameLoaded);
		_animals.ForEach(a => a.AttachTreasure(new Reward(new ProductCount(Product.RandomizeProduct(GameController.farmLevel, typeof(StorageProduct)), 1))));
	}

	void Update()
	{
		// A wild animal moves only when tapped: it flies off and lets its treasure fall.
		foreach (WildAnimal animal in _animals)
		{
			if (animal.movement.isMoving && animal.bonusItem != null && animal.bonusItem.GetComponentInParent<WildAnimal>() == animal)
			{
				animal.bonusItem.Drop();
			}
		}
	}

	/// <summary>
	/// A wild animal left the farm.
	/// </summary>
	public void OnDestroyAnimal(WildAnimal animal)
	{
		_animals.Remove(animal);
	}
}
