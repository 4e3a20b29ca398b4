// The start: the least object graph of the prefabs the game instantiates on a job's path, with the real components on them (art is not written; any other prefab loads blank).
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class PrefabStandIns
{
    public static void Register()
    {
        RegisterFarm();
        RegisterWorld();
        RegisterStore();
        RegisterOnline();
        RegisterShop();
    }

    static partial void RegisterFarm();
    static partial void RegisterWorld();
    static partial void RegisterStore();
    static partial void RegisterOnline();
    static partial void RegisterShop();

    /// <summary>Registers the prefab at path: its template gets these components, then build adds the rest.</summary>
    public static void Prefab(string path, Action<GameObject> build, params Type[] components)
    {
        Headless.RegisterPrefab(path, prefab =>
        {
            foreach (Type type in components)
            {
                prefab.AddComponent(type);
            }
            if (build != null)
            {
                build(prefab);
            }
        });
    }

    /// <summary>A part of a prefab at a "/"-separated path, with these components.</summary>
    public static GameObject Part(GameObject prefab, string path, params Type[] components)
    {
        return Headless.AddPrefabPart(prefab, path, components);
    }
}
