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

	void Start()
	{
		_animals.AddRange(FindObjectsOfType<WildAnimal>());
	}

	/// <summary>
	/// A wild animal left the farm.
	/// </summary>
	public void OnDestroyAnimal(WildAnimal animal)
	{
		_animals.Remove(animal);
	}
}
