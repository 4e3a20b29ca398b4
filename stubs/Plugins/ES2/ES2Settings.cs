// Replacement of the Easy Save 2 plugin: where a writer or reader keeps its data (a file or memory).
using System.IO;
using UnityEngine;

/// <summary>
/// Settings of one Easy Save writer or reader: the save location and, for files, the path.
/// </summary>
public class ES2Settings
{
	public enum SaveLocation
	{
		/// <summary>A file when a path is given, memory otherwise.</summary>
		Auto,
		File,
		Memory
	}

	public SaveLocation saveLocation = SaveLocation.Auto;

	/// <summary>The file identifier; relative paths are taken under Application.persistentDataPath.</summary>
	public string filePath;

	public ES2Settings(string identifier)
	{
		filePath = identifier;
	}

	public ES2Settings(SaveLocation location)
	{
		saveLocation = location;
	}

	/// <summary>True when data goes to a file rather than memory.</summary>
	internal bool usesFile
	{
		get { return saveLocation == SaveLocation.File || (saveLocation == SaveLocation.Auto && !string.IsNullOrEmpty(filePath)); }
	}

	internal string fullPath
	{
		get { return Path.IsPathRooted(filePath) ? filePath : Path.Combine(Application.persistentDataPath, filePath); }
	}
}
