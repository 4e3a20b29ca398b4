// Replacement of the Easy Save 2 plugin: base of the per-type writers and readers (built-in and the game's ES2UserType_*).
using System;

/// <summary>
/// Writes and reads values of one type. <see cref="key"/> names the type in a byte, for data that
/// stores which type follows.
/// </summary>
public abstract class ES2Type
{
	/// <summary>The type this ES2Type handles.</summary>
	public Type type;

	/// <summary>Byte naming the type; built-in types have fixed keys, user types 0.</summary>
	public byte key;

	protected ES2Type(Type type) : this(type, 0)
	{
	}

	protected ES2Type(Type type, byte key)
	{
		this.type = type;
		this.key = key;
	}

	public abstract void Write(object data, ES2Writer writer);

	public abstract object Read(ES2Reader reader);
}
