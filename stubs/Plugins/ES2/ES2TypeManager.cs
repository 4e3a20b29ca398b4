// Replacement of the Easy Save 2 plugin: the registry of ES2Types by the type they handle.
using System;
using System.Collections.Generic;

/// <summary>
/// Registry of the ES2Types, filled by ES2Init.Init and by the game's own registrations.
/// </summary>
public static class ES2TypeManager
{
	public static Dictionary<Type, ES2Type> types = new Dictionary<Type, ES2Type>();

	/// <summary>
	/// The ES2Type for a type, or for its nearest registered base type; null when there is none.
	/// </summary>
	public static ES2Type GetES2Type(Type type)
	{
		for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
		{
			ES2Type es2Type;
			if (types.TryGetValue(t, out es2Type))
				return es2Type;
		}
		return null;
	}

	/// <summary>
	/// The ES2Type registered with this key byte; null when there is none.
	/// </summary>
	public static ES2Type GetES2Type(byte key)
	{
		foreach (ES2Type es2Type in types.Values)
		{
			if (es2Type.key == key)
				return es2Type;
		}
		return null;
	}
}
