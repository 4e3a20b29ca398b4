/*
 * Tracks a per-type placement allowance in a static dictionary. counter is how many instances are
 * left and max is the total allowed. The single instance exists only so GameSerializer can save
 * and restore the static state. After loading, OnGameLoaded rebuilds the limits in order: level
 * rewards can raise max, locked pets get a limit of one, and the objects on the map set counter to
 * max minus the number placed. Types with no entry are unlimited.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class InstancesLimitManager : SerializableObject {
	private static InstancesLimitManager instance;
    private static Dictionary<Type, Limit> _dict = new Dictionary<Type, Limit> ();
	private class Limit {
		public int counter;
        public int max;

        public Limit () {
			counter = 1;
            max = 1;
		}

        /// <summary>
        /// Add creates a new limit with counter equal to max, which means none are used yet.
        /// </summary>
        public Limit (int counter, int max) {
			this.counter = counter;
            this.max = max;
		}

        public bool canUse {
            get { return counter > 0; }
        }
	}

    public static void Init () {
        if (instance == null) {
			instance = new InstancesLimitManager ();
			GameSerializer.RegisterController (instance ,isTransient: false);
		}
    }

    public static void Add (Type type) {
        Add (type, 1);
    }

    /// <summary>
    /// For a known type, both values grow by count, so the number used stays the same.
    /// </summary>
    public static void Add (Type type, int count) {
        if (_dict.ContainsKey (type)) {
            _dict[type].counter += count;
            _dict[type].max += count;
        } else {
            _dict.Add (type, new Limit (count, count));
        }
    }

    public static void Add (IEnumerable<Type> types) {
        foreach (Type t in types) {
            Add (t);
        }
    }

    /// <summary>
    /// The counter never goes below zero, and a type with no entry is ignored.
    /// </summary>
    public static void Use (Type type) {
        if (_dict.ContainsKey (type)) {
            if (_dict[type].counter > 0) {
                _dict[type].counter--;
            }
        }
    }

    public static void Release (Type type) {
        Release (type, 1);
    }

    /// <summary>
    /// Release only applies while counter is below max.
    /// </summary>
    public static void Release (Type type, int count) {
        Limit l;
        if (_dict.TryGetValue (type, out l) && l.counter < l.max) {
            l.counter += count;
        }
    }

    /// <summary>
    /// For example, max 3 with counter 1 gives 2 used. A type with no entry reports 0 used.
    /// </summary>
    public static int GetInstancesUsedFor (Type type) {
        return (_dict.ContainsKey (type)) ?  _dict [type].max - _dict [type].counter : 0;
    }

    public static int GetInstancesLeftFor (Type type) {
        return (_dict.ContainsKey (type)) ?  _dict [type].counter : 0;
    }

    /// <summary>
    /// int.MaxValue for a type with no entry matches CanUse treating such types as unlimited.
    /// </summary>
    public static int GetInstancesLimitFor (Type type) {
        return (_dict.ContainsKey (type)) ?  _dict [type].max : int.MaxValue;
    }

    public static bool CanUse (Type type) {
        return !HasLimit (type) || _dict[type].canUse;
    }

    public static bool HasLimit (Type type) {
        return _dict.ContainsKey (type);
    }

    /// <summary>
    /// Clears all entries first, then reads name, counter and max for each entry in WriteState
    /// order. Types are resolved from the stored name with Type.GetType.
    /// </summary>
    public void ReadState (StateReader reader) {
        _dict.Clear ();
        int size = reader.Read<int> ();
        for (int i = 0; i < size; i++) {
            Type type = Type.GetType(reader.Read<string> ());
            int counter = reader.Read<int>();
            int max = reader.Read<int>();
            _dict.Add (type, new Limit(counter, max));
        }
    }

    public static void OnGameLoaded () {
        if (GameController.farmLevel > 0) {
            SyncWithParams ();
            SyncPets ();
            SyncWithMap ();
        }
    }

    /// <summary>
    /// Sums the "objects" rewards over levels 1 through farmLevel; for example, 2 at level 1 and 1
    /// at level 3 give 3. Known types only ever grow: with max 2, counter 0 and a sum of 3, the
    /// result is counter 1 and max 3. Matched names are removed from data, so only new types remain
    /// for the last loop, which creates fresh limits.
    /// </summary>
    private static void SyncWithParams () {
        var data = new Dictionary<string, int>();

        int level = 0;
        Params p = GameController.parameters;
        while (++level <= GameController.farmLevel) {
            Dictionary<string, object> levelItems = p.GetParam<Dictionary<string, object>> ("LevelRewards", level.ToString (), "objects");
            if (levelItems != null) {
                foreach (string type in levelItems.Keys) {
                    int oldCount = 0;
                    data.TryGetValue (type, out oldCount);
                    data[type] = oldCount + Utils.Cast<int>(levelItems[type]);
                }
            }
        }
        foreach (Type t in _dict.Keys) {
            if (data.ContainsKey (t.Name)) {
                Limit l = _dict [t];
                int newCount = data [t.Name];
                if (l.max < newCount) {
                    l.counter += newCount - l.max;
                    l.max = newCount;
                }
                data.Remove (t.Name);
            }
        }
        foreach (string type in data.Keys) {
            Type t = Type.GetType(type);
            int count = data[type];
            _dict [t] = new Limit (count, count);
        }
    }

    /// <summary>
    /// The delegate is created on the first call and reused afterwards.
    /// </summary>
    private static Action<Pet> cpu;

    private static void SyncPets () {
        List<Pet> pets = GameController.pets;
        cpu = cpu ?? delegate (Pet pet) {
           // Only locked pets not already tracked get a limit of one.
           if (!pet.IsUnlocked () && !_dict.ContainsKey(pet.GetType())) {
                _dict[pet.GetType()] = new Limit (1, 1);
            }
        };
        pets.ForEach (cpu);
    }

    /// <summary>
    /// Counts buildings, animals and decorations by type name, then resets each counter from the
    /// map. With max 3 and 5 placed, the counter is clamped to 0; a type with none placed gets its
    /// full max back.
    /// </summary>
    public static void SyncWithMap () {
        Dictionary<string, int> mapData = new Dictionary<string, int>();
        GameController.buildings.ForEach (b => Add (mapData, b.GetType()));
        GameController.animals.ForEach (b => Add (mapData, b.GetType()));
        GameController.decorations.ForEach (b => Add (mapData, b.GetType()));
        foreach (Type t in _dict.Keys) {
            Limit limit = _dict [t];
            if (mapData.ContainsKey (t.Name)) {
                int count = mapData[t.Name];
                limit.counter = Mathf.Max (0, limit.max - count);
            } else {
                limit.counter = limit.max;
            }
        }
    }

    private static void Add (Dictionary<string, int> data, Type type) {
        int oldCount = 0;
        data.TryGetValue (type.Name, out oldCount);
        data[type.Name] = oldCount + 1;
    }

    public void WriteState (ES2Writer writer) {
        writer.Write (_dict.Count);
        foreach (Type type in _dict.Keys) {
            writer.Write (type.Name);
            writer.Write (_dict[type].counter);
            writer.Write (_dict[type].max);
        }
    }
}
