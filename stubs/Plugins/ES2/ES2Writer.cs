// Replacement of the Easy Save 2 plugin: writes typed values in order, to memory and, on Save, to the settings' file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Writes values one after another in a plain binary form; ES2Reader reads them back in the same
/// order with the same types. Collections are written as a count followed by their items; any
/// other type goes through its registered ES2Type (ES2TypeManager).
/// </summary>
public class ES2Writer : IDisposable
{
	private readonly ES2Settings _settings;
	private readonly ES2Stream _stream = new ES2Stream();
	internal readonly BinaryWriter binary;

	private ES2Writer(ES2Settings settings)
	{
		_settings = settings;
		binary = new BinaryWriter(_stream.memory);
	}

	public static ES2Writer Create(ES2Settings settings)
	{
		ES2Init.Init();
		return new ES2Writer(settings);
	}

	/// <summary>The bytes written so far.</summary>
	public ES2Stream stream
	{
		get
		{
			binary.Flush();
			return _stream;
		}
	}

	public void Write<T>(T data)
	{
		WriteValue(data, typeof(T));
	}

	public void Write<T>(T[] data)
	{
		WriteValue(data, typeof(T[]));
	}

	public void Write<T>(List<T> data)
	{
		WriteValue(data, typeof(List<T>));
	}

	public void Write<TKey, TValue>(Dictionary<TKey, TValue> data)
	{
		WriteValue(data, typeof(Dictionary<TKey, TValue>));
	}

	/// <summary>
	/// Ends the writing. A file-located writer writes its bytes to the settings' file; a memory
	/// one keeps them in <see cref="stream"/>. The whole file is rewritten, so checkForOverwrite
	/// has nothing to check here.
	/// </summary>
	public void Save(bool checkForOverwrite)
	{
		binary.Flush();
		if (_settings.usesFile)
		{
			string path = _settings.fullPath;
			string dir = Path.GetDirectoryName(path);
			if (!string.IsNullOrEmpty(dir))
				Directory.CreateDirectory(dir);
			File.WriteAllBytes(path, _stream.ReadAllBytes());
		}
	}

	public void Dispose()
	{
		binary.Dispose();
	}

	/// <summary>
	/// Writes a value by its runtime type when it has one (so a value passed as object or as a
	/// base class is written as what it is), by the declared type otherwise.
	/// </summary>
	internal void WriteValue(object data, Type declaredType)
	{
		Type type = data != null ? data.GetType() : declaredType;

		ES2Type es2Type = ES2TypeManager.GetES2Type(type);
		if (es2Type != null)
		{
			es2Type.Write(data, this);
			return;
		}
		if (type.IsEnum)
		{
			binary.Write(Convert.ToInt32(data));
			return;
		}
		if (type.IsArray)
		{
			Array array = (Array)data;
			binary.Write(array.Length);
			Type elementType = type.GetElementType();
			foreach (object item in array)
				WriteValue(item, elementType);
			return;
		}
		if (type.IsGenericType)
		{
			Type definition = type.GetGenericTypeDefinition();
			Type[] args = type.GetGenericArguments();
			if (definition == typeof(List<>) || definition == typeof(HashSet<>))
			{
				ICollection collection = data as ICollection;
				int count = collection != null ? collection.Count : (int)type.GetProperty("Count").GetValue(data, null);
				binary.Write(count);
				foreach (object item in (IEnumerable)data)
					WriteValue(item, args[0]);
				return;
			}
			if (definition == typeof(Dictionary<,>))
			{
				IDictionary dictionary = (IDictionary)data;
				binary.Write(dictionary.Count);
				foreach (DictionaryEntry entry in dictionary)
				{
					WriteValue(entry.Key, args[0]);
					WriteValue(entry.Value, args[1]);
				}
				return;
			}
		}
		throw new ArgumentException("Easy Save: no ES2Type registered for type " + type);
	}
}
