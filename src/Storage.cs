using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The farm's goods, kept in four storages: the silo (crops), the barn (other goods), the fishing
/// storage (fish and fishing tools) and the collectibles (cards and wearables, without a limit).
/// ForType tells which storage a product type belongs to; the static methods act on that storage.
/// Each storage saves its counts, capacity and metadata as a game controller.
/// </summary>
public class Storage : SerializableObject
{
	/// <summary>
	/// Marks kept per product type (used for collectibles).
	/// </summary>
	[Flags]
	public enum Metadata
	{
		NONE = 0,
		NEW = 1,
		COMPLETED = 2,
		WAITING_FOR_REVEAL = 4,
		WAITING_FOR_COLLECT = 8
	}

	private static Storage _silo;
	private static Storage _barn;
	private static Storage _fishingStorage;
	private static Storage _collectibles;

	private readonly string _name;
	private readonly Type _buildingType;
	private readonly Dictionary<Type, int> _items = new Dictionary<Type, int>();
	private readonly Dictionary<Type, Metadata> _metadata = new Dictionary<Type, Metadata>();
	private readonly Dictionary<Type, int> _metadataCounts = new Dictionary<Type, int>();
	private int _extraCapacity;
	private bool _forceMode;

	/// <summary>
	/// A storage named after its building; without a building it has no limit.
	/// </summary>
	public Storage(string name, Type buildingType)
	{
		_name = name;
		_buildingType = buildingType;
	}

	#region Storages

	public static Storage silo { get { return _silo; } }
	public static Storage barn { get { return _barn; } }
	public static Storage fishingStorage { get { return _fishingStorage; } }
	public static Storage collectibles { get { return _collectibles; } }

	/// <summary>
	/// Creates the storages and registers them with the game serializer as transient, like the coins:
	/// a visited farm saves only the transient file, so goods bought on a visit get home.
	/// </summary>
	public static void Init()
	{
		_silo = new Storage("Silo", typeof(Silo));
		_barn = new Storage("Barn", typeof(Barn));
		_fishingStorage = new Storage("FishingStorage", typeof(FishingStorage));
		_collectibles = new Storage("Collectibles", null);

		GameSerializer.RegisterController("Storage.Silo", _silo, true);
		GameSerializer.RegisterController("Storage.Barn", _barn, true);
		GameSerializer.RegisterController("Storage.FishingStorage", _fishingStorage, true);
		GameSerializer.RegisterController("Storage.Collectibles", _collectibles, true);
	}

	/// <summary>
	/// The storage that keeps products of the type.
	/// </summary>
	public static Storage ForType(Type type)
	{
		if (typeof(CollectibleItem).IsAssignableFrom(type))
		{
			return _collectibles;
		}
		if (typeof(SiloProduct).IsAssignableFrom(type))
		{
			return _silo;
		}
		if (typeof(FishProduct).IsAssignableFrom(type) || typeof(FishingTool).IsAssignableFrom(type))
		{
			return _fishingStorage;
		}
		return _barn;
	}

	public static bool Add(Type type, int amount)
	{
		return ForType(type).AddProduct(type, amount);
	}

	public static bool CanAdd(Type type, int amount)
	{
		return ForType(type).CanAddProduct(amount);
	}

	public static int GetCount(Type type)
	{
		return ForType(type).GetProductCount(type);
	}

	public static bool Remove(Type type, int amount = 1)
	{
		return ForType(type).RemoveProduct(type, amount);
	}

	/// <summary>
	/// Every product kind of type T (from the product sheet) that passes the filter.
	/// </summary>
	public static List<T> GetProducts<T>(Predicate<T> filter = null) where T : Product
	{
		return GetProducts<T>(typeof(T), filter);
	}

	/// <summary>
	/// Every product kind of the given type, as T, that passes the filter.
	/// </summary>
	public static List<T> GetProducts<T>(Type type, Predicate<T> filter) where T : Product
	{
		return new List<T>(Enumerable.Cast<T>(Product.GetProducts(type, p => p is T && (filter == null || filter((T)p)))));
	}

	#endregion

	#region Storage

	/// <summary>
	/// The storage's name, as used in texts ("UI.&lt;name&gt;IsFull").
	/// </summary>
	public string name
	{
		get { return _name; }
	}

	/// <summary>
	/// How many goods fit: the building's CAPACITY plus the upgrades.
	/// </summary>
	public int capacity
	{
		get
		{
			return _buildingType == null ? int.MaxValue
				: Building.GetParameter<int>(_buildingType, Params.CAPACITY) + _extraCapacity;
		}
	}

	/// <summary>
	/// All goods in the storage.
	/// </summary>
	public int count
	{
		get { return _items.Values.Sum(); }
	}

	/// <summary>
	/// How full the storage is, 0 to 1 (0 for a storage without a limit).
	/// </summary>
	public float fill
	{
		get { return _buildingType == null ? 0f : (float)count / capacity; }
	}

	public void IncreaseCapacityBy(int amount)
	{
		_extraCapacity += amount;
	}

	/// <summary>
	/// Lets the next addition in whatever the capacity (goods that must not be lost).
	/// </summary>
	public void AwakeForceMode()
	{
		_forceMode = true;
	}

	public IEnumerable<KeyValuePair<Type, int>> GetItems()
	{
		return _items;
	}

	private bool CanAddProduct(int amount)
	{
		return _forceMode || count + amount <= capacity;
	}

	private int GetProductCount(Type type)
	{
		int n;
		return _items.TryGetValue(type, out n) ? n : 0;
	}

	/// <summary>
	/// Adds goods of the type; false when they do not fit. A count of 0 only makes the type known.
	/// </summary>
	public bool AddProduct(Type type, int amount = 1)
	{
		if (!CanAddProduct(amount))
		{
			return false;
		}
		_forceMode = false;
		_items[type] = GetProductCount(type) + amount;
		if (amount > 0)
		{
			Events.Trigger(GameEvent.Type.PRODUCT_COLLECTED, new ProductCount(type, amount));
		}
		return true;
	}

	private bool RemoveProduct(Type type, int amount)
	{
		int current = GetProductCount(type);
		if (current < amount)
		{
			return false;
		}
		_items[type] = current - amount;
		Events.Trigger(GameEvent.Type.PRODUCT_REMOVED, new ProductCount(type, amount));
		return true;
	}

	#endregion

	#region Metadata

	public Metadata GetMetadata(Type type)
	{
		Metadata m;
		return _metadata.TryGetValue(type, out m) ? m : Metadata.NONE;
	}

	/// <summary>
	/// Sets the marks on the type; a mark set again counts up.
	/// </summary>
	public void AddMetadata(Type type, Metadata metadata)
	{
		_metadata[type] = GetMetadata(type) | metadata;
		if (metadata == Metadata.WAITING_FOR_REVEAL)
		{
			_metadataCounts[type] = GetMetadataCount(type, metadata) + 1;
		}
	}

	/// <summary>
	/// Clears the marks from the type.
	/// </summary>
	public void RemoveMetadata(Type type, Metadata metadata)
	{
		_metadata[type] = GetMetadata(type) & ~metadata;
		if ((metadata & Metadata.WAITING_FOR_REVEAL) != 0)
		{
			_metadataCounts.Remove(type);
		}
	}

	/// <summary>
	/// How many times the mark is set on the type (WAITING_FOR_REVEAL counts each card waiting;
	/// other marks count once).
	/// </summary>
	public int GetMetadataCount(Type type, Metadata metadata)
	{
		if ((GetMetadata(type) & metadata) == 0)
		{
			return 0;
		}
		int n;
		return metadata == Metadata.WAITING_FOR_REVEAL && _metadataCounts.TryGetValue(type, out n) ? n : 1;
	}

	#endregion

	#region SerializableObject

	public void WriteState(ES2Writer writer)
	{
		writer.Write(_extraCapacity);
		writer.Write(_items.Count);
		foreach (KeyValuePair<Type, int> item in _items)
		{
			writer.Write(item.Key.Name);
			writer.Write(item.Value);
			writer.Write((int)GetMetadata(item.Key));
			writer.Write(GetMetadataCount(item.Key, Metadata.WAITING_FOR_REVEAL));
		}
	}

	public void ReadState(StateReader reader)
	{
		_items.Clear();
		_metadata.Clear();
		_metadataCounts.Clear();
		_extraCapacity = reader.Read<int>();
		int n = reader.Read<int>();
		for (int i = 0; i < n; i++)
		{
			Type type = Type.GetType(reader.Read<string>());
			int amount = reader.Read<int>();
			Metadata metadata = (Metadata)reader.Read<int>();
			int waiting = reader.Read<int>();
			if (type == null)
			{
				continue;
			}
			_items[type] = amount;
			_metadata[type] = metadata;
			if (waiting > 0 && (metadata & Metadata.WAITING_FOR_REVEAL) != 0)
			{
				_metadataCounts[type] = waiting;
			}
		}
	}

	#endregion
}
