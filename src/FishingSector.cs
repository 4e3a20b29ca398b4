using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A stretch of the lake to fish in. Its level decides which species live there (common from
/// level 1, rare from 2, unique from 3) and how many fish it holds; a caught fish is taken from
/// the stock, which refills one fish per REFILL_SECONDS.
/// </summary>
public class FishingSector : Building {

    private const int REFILL_SECONDS = 600;

    private int _fill;
    private DateTime _lastRefillTime = DateTime.MinValue;

    public FishingSector() {}

    protected override void OnGameInitialized() {
        base.OnGameInitialized();
        GameController.fishingSectors.Add(this);
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        if (GameController.instance != null) {
            GameController.fishingSectors.Remove(this);
        }
    }

    public override Type GetPanelType() {
        return typeof(FishingSectorUpgradePanel);
    }

    /// <summary>
    /// Fish held at the current level, CAPACITY of the Buildings sheet per level.
    /// </summary>
    public int GetCapacity() {
        return GetParameter<int>(GetType(), Params.CAPACITY) * currentLevel;
    }

    /// <summary>
    /// Fish that can be caught now, after adding the refills due since the last one.
    /// </summary>
    public int fill {
        get {
            Refill();
            return _fill;
        }
    }

    private void Refill() {
        DateTime now = Utils.CurrentTime();
        if (_lastRefillTime == DateTime.MinValue) {
            // A sector never fished starts full.
            _fill = GetCapacity();
        }
        if (_lastRefillTime == DateTime.MinValue || _fill >= GetCapacity()) {
            _lastRefillTime = now;
            return;
        }
        int refills = (int)((now - _lastRefillTime).TotalSeconds / REFILL_SECONDS);
        if (refills > 0) {
            _fill = Mathf.Min(GetCapacity(), _fill + refills);
            _lastRefillTime = _lastRefillTime.AddSeconds(refills * REFILL_SECONDS);
        }
    }

    /// <summary>
    /// Species living in the sector at its current level.
    /// </summary>
    public List<Type> GetFishTypes() {
        return GameController.parameters.GetSheet("Fish").Keys
            .Select(name => Type.GetType(name))
            .Where(t => t != null && IsAvailable(t))
            .ToList();
    }

    private bool IsAvailable(Type fishType) {
        int level = currentLevel;
        if (typeof(FishUnique).IsAssignableFrom(fishType)) {
            return level >= 3;
        }
        if (typeof(FishRare).IsAssignableFrom(fishType)) {
            return level >= 2;
        }
        return level >= 1;
    }

    /// <summary>
    /// Draws the fish that takes the bait: species are weighted by how well the lure suits them
    /// (Fish.GetFrequency), evenly when it suits none. The mass lies between the species' minimum
    /// and maximum, pulled up by a better rod. The catch leaves the sector's stock.
    /// </summary>
    public Fish GetFish(FishingRod rod, Lure lure) {
        List<Fish> species = GetFishTypes().Select(t => Fish.CreateInstance(t, 0)).ToList();
        float[] weights = species.Select(f => f.GetFrequency(lure)).ToArray();
        float total = weights.Sum();

        Fish picked = species[species.Count - 1];
        if (total <= 0) {
            picked = species[UnityEngine.Random.Range(0, species.Count)];
        } else {
            float roll = UnityEngine.Random.value * total;
            for (int i = 0; i < species.Count; i++) {
                roll -= weights[i];
                if (roll <= 0) {
                    picked = species[i];
                    break;
                }
            }
        }

        // A rod with mass bonus 1 turns value^1 into value^0.5, so heavier fish come more often.
        float share = Mathf.Pow(UnityEngine.Random.value, 1f / (1f + rod.GetMassBonus()));
        float mass = Mathf.Lerp(picked.GetMinMass(), picked.GetMaxMass(), share);

        Refill();
        if (_fill > 0) {
            _fill--;
        }

        return Fish.CreateInstance(picked.GetType(), mass);
    }

    public override void OnUpgrade() {
        base.OnUpgrade();
        // A new level stocks the sector to its new capacity.
        _fill = GetCapacity();
    }

    /// <summary>
    /// Building data, then stock and the last refill time, in the order ReadState reads them.
    /// </summary>
    public override void WriteState(ES2Writer writer) {
        base.WriteState(writer);
        writer.Write(_fill);
        writer.Write(_lastRefillTime.Ticks);
    }

    public override void ReadState(StateReader reader) {
        base.ReadState(reader);
        _fill = reader.Read<int>();
        _lastRefillTime = new DateTime(reader.Read<long>());
    }
}
