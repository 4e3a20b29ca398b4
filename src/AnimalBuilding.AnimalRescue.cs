using System.Collections;
using UnityEngine;

/// <summary>
/// Animal rescue: puts animals that ended up outside their building, or stuck inside something,
/// back on a free spot in it.
/// </summary>
public abstract partial class AnimalBuilding
{
	/// <summary>
	/// Checks every animal, one per frame. On load (immediate) the animals are moved at once;
	/// later they are moved and then walk on from the new spot.
	/// </summary>
	private IEnumerator AnimalRescue(bool immediate)
	{
		yield return null;
		Bounds buildingBounds = GetBounds();
		foreach (Animal a in _animals.ToArray())
		{
			ProducingAnimal animal = a as ProducingAnimal;
			if (animal == null)
			{
				continue;
			}
			Vector3 position = animal.transform.position;
			Collider[] hits = new Collider[2];
			bool outside = !buildingBounds.ContainsXZ(position.x, position.z);
			bool stuck = !HasFreeSpot(new Vector3(position.x, 0.1f, position.z), animal.GetBounds().extents, hits, LayerMask.GetMask("Buildings"));
			if (outside || stuck)
			{
				Vector3 freeSpot;
				if (FindFreeSpot(animal, out freeSpot))
				{
					freeSpot.y = position.y;
					animal.transform.position = freeSpot;
					animal.movement.Stop();
					if (!immediate)
					{
						animal.movement.Walk();
					}
				}
			}
			if (!immediate)
			{
				yield return null;
			}
		}
	}
}
