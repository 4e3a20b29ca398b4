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
        RegisterSocial();
        RegisterShop();
    }

    static partial void RegisterFarm();
    static partial void RegisterWorld();
    static partial void RegisterStore();
    static partial void RegisterOnline();
    static partial void RegisterSocial();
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

    /// <summary>Sets a component's serialized field (private ones of its base classes too), as the prefab's saved value does.</summary>
    public static void Serialized(Component component, string field, object value)
    {
        for (Type type = component.GetType(); type != null; type = type.BaseType)
        {
            System.Reflection.FieldInfo info = type.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
            if (info != null)
            {
                info.SetValue(component, value);
                return;
            }
        }
        throw new ArgumentException(component.GetType().Name + " has no field " + field);
    }

    /// <summary>A part of a prefab at a "/"-separated path, with these components.</summary>
    public static GameObject Part(GameObject prefab, string path, params Type[] components)
    {
        return Headless.AddPrefabPart(prefab, path, components);
    }
}
