// Replacement of the Easy Save 2 plugin: the built-in ES2Types (numbers, strings, dates, vectors, colours).
using System;
using System.IO;

/// <summary>
/// An ES2Type for a built-in type, written and read through a pair of functions on the binary
/// writer and reader.
/// </summary>
public class ES2BuiltInType : ES2Type
{
	private readonly Action<object, BinaryWriter> _write;
	private readonly Func<BinaryReader, object> _read;

	public ES2BuiltInType(Type type, byte key, Action<object, BinaryWriter> write, Func<BinaryReader, object> read) : base(type, key)
	{
		_write = write;
		_read = read;
	}

	public override void Write(object data, ES2Writer writer)
	{
		_write(data, writer.binary);
	}

	public override object Read(ES2Reader reader)
	{
		return _read(reader.binary);
	}
}
