using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Keeps the fishing progress: the level of each fishing rod and the heaviest fish caught of
/// each species (a species counts as unlocked once caught). Saved with the controllers.
/// </summary>
public class FishingRegistry : SerializableObject {

    /// <summary>
    /// Where a mass falls between the species' minimum and maximum; the names pick the
    /// "FishWeight&lt;level&gt;" sprite.
    /// </summary>
    public enum WeightLevel {
        Small = 0,
        Medium,
        Big,
        Giant
    }

    private static readonly Type[] RODS = { typeof(AdvancedRod), typeof(MasterRod) };

    private static FishingRegistry _instance;

    private Dictionary<Type, int> _rodLevels = new Dictionary<Type, int>();
    private Dictionary<Type, float> _bestMass = new Dictionary<Type, float>();

    private FishingRegistry() {
        GameSerializer.RegisterController(this, false);
    }

    public static FishingRegistry instance {
        get {
            if (_instance == null) {
                _instance = new FishingRegistry();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Quarters of the species' mass range: below a quarter is Small, from three quarters Giant.
    /// </summary>
    public static WeightLevel GetWeightLevel(Type fishType, float mass) {
        float min = GameController.parameters.GetParam<float>("Fish", fishType.Name, Params.MIN_MASS);
        float max = GameController.parameters.GetParam<float>("Fish", fishType.Name, Params.MAX_MASS);
        float t = Mathf.InverseLerp(min, max, mass);
        return (WeightLevel)Mathf.Clamp(Mathf.FloorToInt(t * 4), 0, (int)WeightLevel.Giant);
    }

    /// <summary>
    /// Fish are coloured by rarity like collectible cards.
    /// </summary>
    public static Color GetColorForFish(Type fishType) {
        return CollectibleListItem.GetColorForType(fishType);
    }

    public bool IsFishUnlocked(Type fishType) {
        return _bestMass.ContainsKey(fishType);
    }

    public float GetBestMass(Type fishType) {
        float mass;
        return _bestMass.TryGetValue(fishType, out mass) ? mass : 0;
    }

    public int GetFishingRodLevel(Type rodType) {
        int level;
        return _rodLevels.TryGetValue(rodType, out level) ? level : 0;
    }

    /// <summary>
    /// Raises the rod one level; false once it is at its top level.
    /// </summary>
    public bool UpgradeFishingRod(Type rodType) {
        int level = GetFishingRodLevel(rodType);
        if (level >= FishingRod.MAX_LEVEL) {
            return false;
        }
        _rodLevels[rodType] = level + 1;
        return true;
    }

    /// <summary>
    /// One instance of every rod kind.
    /// </summary>
    public List<FishingRod> GetFishingRodsList() {
        return RODS.Select(t => (FishingRod)Activator.CreateInstance(t)).ToList();
    }

    /// <summary>
    /// The best unlocked rod. Until a rod card is unlocked the boat fishes with the advanced rod
    /// at its current level.
    /// </summary>
    public FishingRod GetBestFishingRod() {
        return GetFishingRodsList().LastOrDefault(r => r.IsUnlocked()) ?? new AdvancedRod();
    }

    public void OnFishCaught(Fish fish) {
        Type type = fish.GetType();
        if (fish.mass > GetBestMass(type)) {
            _bestMass[type] = fish.mass;
        }
        Events.Trigger(GameEvent.Type.FISH_CAUGHT, fish);
    }

    /// <summary>
    /// Rod levels, then best masses, each as a count followed by type name and value pairs.
    /// </summary>
    public void WriteState(ES2Writer writer) {
        writer.Write(_rodLevels.Count);
        foreach (var pair in _rodLevels) {
            writer.Write(pair.Key.Name);
            writer.Write(pair.Value);
        }
        writer.Write(_bestMass.Count);
        foreach (var pair in _bestMass) {
            writer.Write(pair.Key.Name);
            writer.Write(pair.Value);
        }
    }

    public void ReadState(StateReader reader) {
        _rodLevels.Clear();
        int count = reader.Read<int>();
        for (int i = 0; i < count; i++) {
            Type type = Type.GetType(reader.Read<string>());
            int level = reader.Read<int>();
            if (type != null) {
                _rodLevels[type] = level;
            }
        }
        _bestMass.Clear();
        count = reader.Read<int>();
        for (int i = 0; i < count; i++) {
            Type type = Type.GetType(reader.Read<string>());
            float mass = reader.Read<float>();
            if (type != null) {
                _bestMass[type] = mass;
            }
        }
    }
}
