/*
 * Base for every caught creature. It holds one mass per instance and reads every other stat from
 * the "Fish" parameter group, keyed by the concrete type name. Instances are built by reflection
 * with a mass set afterwards. Equality and hashing look only at the concrete type, while ordering
 * uses quality points and then the type name.
 */
using UnityEngine;
using System;

public abstract class Fish : IComparable {

    protected float _mass;
    protected Fish() {}

    public static Fish CreateInstance(Type fishType, float mass) {
        // fishType needs a parameterless constructor and must derive from Fish, or the cast fails.
        var instance = (Fish)Activator.CreateInstance(fishType);
        instance._mass = mass;
        return instance;
    }

    public float GetAgility() {
        return GameController.parameters.GetParam<float>(DATA_GROUP, GetType().Name, Params.AGILITY);
    }

    public int GetExperience() {
        return GameController.parameters.GetParam<int>(DATA_GROUP, GetType().Name, Params.EXPERIENCE);
    }

    public float GetStrength() {
        return GameController.parameters.GetParam<float>(DATA_GROUP, GetType().Name, Params.STRENGTH);
    }
    
    private float GetQualityPoints() {
        return GameController.parameters.GetParam<float>(DATA_GROUP, GetType().Name, Params.QUALITY);
    }

    public float GetFrequency(Lure lure) {
        // Frequency falls linearly as lure and fish quality drift apart. For example, lure 0.6 and
        // fish 0.4 give a gap of 0.2, doubled to 0.4, so the result is 0.6. Any gap of 0.5 or more
        // gives 0.
        return 1 - Mathf.Clamp((Mathf.Abs(lure.GetQualityPoints() - GetQualityPoints()) * 2), 0, 1); //closer we are to quality points = more frequency
    }

    public float GetMaxMass() {
        return GameController.parameters.GetParam<float>(DATA_GROUP, GetType().Name, Params.MAX_MASS);
    }

    public float GetMinMass() {
        return GameController.parameters.GetParam<float>(DATA_GROUP, GetType().Name, Params.MIN_MASS);
    }

    public FishingRegistry.WeightLevel GetWeightLevel() {
        return FishingRegistry.GetWeightLevel(GetType(), _mass);
    }

    public int CompareTo(object obj) {
        var other = (Fish)obj;
        // Sorts by quality points first and falls back to the type name only on a tie.
        var result = GetQualityPoints().CompareTo(other.GetQualityPoints());
        if(result == 0) {
            result = GetType().Name.CompareTo(obj.GetType().Name);
        }
        return result;
    }

    public override int GetHashCode() {
        return GetType().GetHashCode() * 541;
    }

    public override bool Equals(object obj) {
        // Two fish of the same type are equal whatever their masses, which matches the type-only
        // hash.
        return GetType() == obj.GetType();
    }

    private const string DATA_GROUP = "Fish";

    public float mass { get { return _mass; } }

    public override string ToString() {
        return string.Format("{0}, mass = {1}, maxMass = {2}", GetType().Name, _mass, GetMaxMass());
    }
}
