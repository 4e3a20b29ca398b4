// Replacement of the Easy Save 2 plugin: reads back, in order, the typed values an ES2Writer wrote, from a file or from memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Reads values in the order and with the types they were written (see ES2Writer).
/// </summary>
public class ES2Reader : IDisposable
{
	internal readonly BinaryReader binary;

	private ES2Reader(byte[] data)
	{
		binary = new BinaryReader(new MemoryStream(data, false));
	}

	/// <summary>Opens the file the identifier names (relative to Application.persistentDataPath).</summary>
	public static ES2Reader Create(string identifier, ES2Settings settings)
	{
		ES2Init.Init();
		settings.filePath = identifier;
		return new ES2Reader(File.ReadAllBytes(settings.fullPath));
	}

	/// <summary>Reads from bytes in memory.</summary>
	public static ES2Reader Create(byte[] data, ES2Settings settings)
	{
		ES2Init.Init();
		return new ES2Reader(data);
	}

	public T Read<T>()
	{
		return (T)ReadValue(typeof(T));
	}

	/// <summary>Reads one value with the given ES2Type.</summary>
	public T Read<T>(ES2Type type)
	{
		return (T)type.Read(this);
	}

	public T[] ReadArray<T>()
	{
		return (T[])ReadValue(typeof(T[]));
	}

	public List<T> ReadList<T>()
	{
		return (List<T>)ReadValue(typeof(List<T>));
	}

	public Dictionary<TKey, TValue> ReadDictionary<TKey, TValue>()
	{
		return (Dictionary<TKey, TValue>)ReadValue(typeof(Dictionary<TKey, TValue>));
	}

	public void Dispose()
	{
		binary.Dispose();
	}

	internal object ReadValue(Type type)
	{
		ES2Type es2Type = ES2TypeManager.GetES2Type(type);
		if (es2Type != null)
			return es2Type.Read(this);
		if (type.IsEnum)
			return Enum.ToObject(type, binary.ReadInt32());
		if (type.IsArray)
		{
			Type elementType = type.GetElementType();
			Array array = Array.CreateInstance(elementType, binary.ReadInt32());
			for (int i = 0; i < array.Length; i++)
				array.SetValue(ReadValue(elementType), i);
			return array;
		}
		if (type.IsGenericType)
		{
			Type definition = type.GetGenericTypeDefinition();
			Type[] args = type.GetGenericArguments();
			if (definition == typeof(List<>))
			{
				int count = binary.ReadInt32();
				IList list = (IList)Activator.CreateInstance(type);
				for (int i = 0; i < count; i++)
					list.Add(ReadValue(args[0]));
				return list;
			}
			if (definition == typeof(HashSet<>))
			{
				int count = binary.ReadInt32();
				object set = Activator.CreateInstance(type);
				var add = type.GetMethod("Add");
				for (int i = 0; i < count; i++)
					add.Invoke(set, new object[] { ReadValue(args[0]) });
				return set;
			}
			if (definition == typeof(Dictionary<,>))
			{
				int count = binary.ReadInt32();
				IDictionary dictionary = (IDictionary)Activator.CreateInstance(type);
				for (int i = 0; i < count; i++)
				{
					object key = ReadValue(args[0]);
					dictionary[key] = ReadValue(args[1]);
				}
				return dictionary;
			}
		}
		throw new ArgumentException("Easy Save: no ES2Type registered for type " + type);
	}
}
