using System;
using UnityEngine;

/// <summary>
/// The playable area of the farm, split into square sectors of SECTOR_SIZE. Each sector remembers
/// the object standing on it, so that objects are placed only on free ground, and whether it can
/// be walked over (the navigation graph).
/// </summary>
public class Map : MonoBehaviour
{
	public const float SECTOR_SIZE = 1.5f;

	[SerializeField]
	private Vector2 _size = new Vector2(120f, 120f);

	private Bounds _playableBounds;
	private UnityEngine.Object[,] _sectors;
	private bool[,] _walkable;
	private int _width;
	private int _depth;

	/// <summary>
	/// The area of the map, centred on the map's position.
	/// </summary>
	public Bounds PlayableBounds
	{
		get { return _playableBounds; }
	}

	void Awake()
	{
		_playableBounds = new Bounds(transform.position, new Vector3(_size.x, 0f, _size.y));
		_width = Mathf.CeilToInt(_size.x / SECTOR_SIZE);
		_depth = Mathf.CeilToInt(_size.y / SECTOR_SIZE);
		_sectors = new UnityEngine.Object[_width, _depth];
		_walkable = new bool[_width, _depth];
		RescanNavigationGraph();
	}

	/// <summary>
	/// The sector a world position falls into (it may lie outside the map).
	/// </summary>
	public void GetCoordinates(Vector3 position, out int x, out int z)
	{
		x = Mathf.FloorToInt((position.x - _playableBounds.min.x) / SECTOR_SIZE);
		z = Mathf.FloorToInt((position.z - _playableBounds.min.z) / SECTOR_SIZE);
	}

	/// <summary>
	/// The world position of a sector's centre.
	/// </summary>
	public Vector3 GetSectorPosition(int x, int z)
	{
		return new Vector3(_playableBounds.min.x + (x + 0.5f) * SECTOR_SIZE, transform.position.y,
			_playableBounds.min.z + (z + 0.5f) * SECTOR_SIZE);
	}

	/// <summary>
	/// The object standing on the sector, or null (also outside the map).
	/// </summary>
	public UnityEngine.Object GetObject(int x, int z)
	{
		return IsInside(x, z) ? _sectors[x, z] : null;
	}

	private bool IsInside(int x, int z)
	{
		return x >= 0 && z >= 0 && x < _width && z < _depth;
	}

	/// <summary>
	/// Calls the callback with the sector array and the coordinates of every map sector the bounds
	/// cover, until it returns false. Returns false when the callback stopped the walk.
	/// </summary>
	public bool IterateCollidingSectors(Bounds bounds, Func<UnityEngine.Object[,], int, int, bool> callback)
	{
		int minX, minZ, maxX, maxZ;
		// The bounds are shrunk a little so that touching edges do not count as covering.
		GetCoordinates(bounds.min + new Vector3(0.01f, 0f, 0.01f), out minX, out minZ);
		GetCoordinates(bounds.max - new Vector3(0.01f, 0f, 0.01f), out maxX, out maxZ);
		for (int x = Mathf.Max(minX, 0); x <= Mathf.Min(maxX, _width - 1); x++)
		{
			for (int z = Mathf.Max(minZ, 0); z <= Mathf.Min(maxZ, _depth - 1); z++)
			{
				if (!callback(_sectors, x, z))
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// True when every sector under the bounds lies on the map and is free or held by the owner.
	/// </summary>
	public bool IsFree(Bounds bounds, UnityEngine.Object owner)
	{
		if (bounds.min.x < _playableBounds.min.x || bounds.min.z < _playableBounds.min.z ||
		    bounds.max.x > _playableBounds.max.x || bounds.max.z > _playableBounds.max.z)
		{
			return false;
		}
		return IterateCollidingSectors(bounds, (sectors, x, z) => sectors[x, z] == null || sectors[x, z] == owner);
	}

	/// <summary>
	/// Gives the sectors under the bounds to the owner; a sector of another object is taken only
	/// when canOverwrite says so for that object.
	/// </summary>
	public void MarkSectorsTaken(Bounds bounds, UnityEngine.Object owner, Func<UnityEngine.Object, bool> canOverwrite)
	{
		IterateCollidingSectors(bounds, (sectors, x, z) =>
		{
			if (sectors[x, z] == null || canOverwrite(sectors[x, z]))
			{
				sectors[x, z] = owner;
			}
			return true;
		});
	}

	/// <summary>
	/// Frees the sectors under the bounds that the owner holds.
	/// </summary>
	public void MarkSectorsFree(Bounds bounds, UnityEngine.Object owner)
	{
		IterateCollidingSectors(bounds, (sectors, x, z) =>
		{
			if (sectors[x, z] == owner)
			{
				sectors[x, z] = null;
			}
			return true;
		});
	}

	/// <summary>
	/// Looks for a free place of the bounds' size, starting at the bounds and going outwards ring
	/// by ring, at most displacement sectors away.
	/// </summary>
	public bool FindSpaceForBounds(Bounds bounds, out Vector3 position, int displacement)
	{
		for (int ring = 0; ring <= displacement; ring++)
		{
			for (int dx = -ring; dx <= ring; dx++)
			{
				for (int dz = -ring; dz <= ring; dz++)
				{
					if (Mathf.Abs(dx) != ring && Mathf.Abs(dz) != ring)
					{
						continue;
					}
					Bounds candidate = bounds;
					candidate.center = bounds.center + new Vector3(dx * SECTOR_SIZE, 0f, dz * SECTOR_SIZE);
					if (IsFree(candidate, null))
					{
						position = candidate.center;
						return true;
					}
				}
			}
		}
		position = Vector3.zero;
		return false;
	}

	/// <summary>
	/// Works out again which sectors can be walked over: the free ones.
	/// </summary>
	public void UpdateNavigationGraph(Bounds bounds)
	{
		IterateCollidingSectors(bounds, (sectors, x, z) =>
		{
			_walkable[x, z] = sectors[x, z] == null;
			return true;
		});
	}

	/// <summary>
	/// Works out walkability for the whole map.
	/// </summary>
	public void RescanNavigationGraph()
	{
		UpdateNavigationGraph(_playableBounds);
	}
}
