using System;
using UnityEngine;

/// <summary>
/// Shared by the game's ES2UserType_* classes for objects that save themselves
/// (SerializableObject). A record is the object's concrete type name, for map objects their id,
/// then the object's own WriteState data. Reading finds the object the record belongs to (the map
/// object with that id, the scene's single instance of a component type) or creates it (a map
/// object with its saved id), raises StateReader.onBeforeStateRead for it and lets it ReadState.
/// </summary>
public static class ES2UserTypeSupport
{
	public static void WriteObject(object obj, ES2Writer writer)
	{
		writer.Write(obj.GetType().Name);
		MapObject mapObject = obj as MapObject;
		if (mapObject != null)
		{
			writer.Write(Convert.ToInt64(mapObject.id));
		}
		((SerializableObject)obj).WriteState(writer);
	}

	public static object ReadObject(ES2Reader reader)
	{
		StateReader stateReader = GetStateReader(reader);
		Type type = Type.GetType(reader.Read<string>());
		object obj;
		if (typeof(MapObject).IsAssignableFrom(type))
		{
			long id = reader.Read<long>();
			obj = GameController.instance != null ? GameController.instance.FindMapObjectById(id) : null;
			if (obj == null || obj.GetType() != type)
			{
				obj = CreateComponent(type);
				((MapObject)obj).id = id;
			}
		}
		else if (typeof(Component).IsAssignableFrom(type))
		{
			obj = UnityEngine.Object.FindObjectOfType(type);
			if (obj == null)
			{
				obj = CreateComponent(type);
			}
		}
		else
		{
			obj = Activator.CreateInstance(type, true);
		}
		stateReader.OnBeforeStateRead(obj);
		((SerializableObject)obj).ReadState(stateReader);
		return obj;
	}

	/// <summary>
	/// The StateReader reading this ES2Reader: the serializer's current reader (the game's
	/// SerializableObjects read through a StateReader, for its version checks).
	/// </summary>
	public static StateReader GetStateReader(ES2Reader reader)
	{
		StateReader stateReader = GameSerializer.instance != null ? GameSerializer.instance.backwardCompatibleReader : null;
		if (stateReader == null || stateReader.reader != reader)
		{
			throw new InvalidOperationException("No StateReader is reading this ES2Reader");
		}
		return stateReader;
	}

	/// <summary>
	/// A new game object carrying the component, as its prefab would: components are all added
	/// while the object is inactive, so each one's Awake finds the others. A building also gets
	/// its construction controller, a beehive its honey production, an animal its collider.
	/// </summary>
	public static Component CreateComponent(Type type)
	{
		GameObject go = new GameObject(type.Name);
		go.SetActive(false);
		if (typeof(Building).IsAssignableFrom(type))
		{
			go.AddComponent<BuildingConstructionController>();
		}
		// Every other map object (building, decoration...) has its prefab's box collider, so taps
		// reach it; a field's is on the layer vehicles drive through.
		if (typeof(MapObject).IsAssignableFrom(type) && !typeof(FarmAnimal).IsAssignableFrom(type))
		{
			go.AddComponent<BoxCollider>();
			if (typeof(Field).IsAssignableFrom(type))
			{
				go.layer = LayerMask.NameToLayer("IgnoringVehicles");
			}
		}
		if (typeof(Beehive).IsAssignableFrom(type))
		{
			go.AddComponent<BeehiveProductionController>();
		}
		if (typeof(FarmAnimal).IsAssignableFrom(type))
		{
			go.AddComponent<BoxCollider>();
			go.layer = LayerMask.NameToLayer("Animals");
		}
		Component component = go.AddComponent(type);
		go.SetActive(true);
		return component;
	}
}
