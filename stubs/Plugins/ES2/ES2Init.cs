// Replacement of the Easy Save 2 plugin: registers the built-in ES2Types and every ES2Type subclass of the game (its ES2UserType_* classes).
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Fills ES2TypeManager. Built-in types get fixed keys (stored in data, so they must not change);
/// the game's ES2Type subclasses are found in this assembly and registered under the type they
/// handle.
/// </summary>
public static class ES2Init
{
	private static bool _initialized;

	public static void Init()
	{
		if (_initialized)
			return;
		_initialized = true;

		Add(typeof(bool), 1, (v, w) => w.Write((bool)v), r => r.ReadBoolean());
		Add(typeof(byte), 2, (v, w) => w.Write((byte)v), r => r.ReadByte());
		Add(typeof(sbyte), 3, (v, w) => w.Write((sbyte)v), r => r.ReadSByte());
		Add(typeof(char), 4, (v, w) => w.Write((char)v), r => r.ReadChar());
		Add(typeof(short), 5, (v, w) => w.Write((short)v), r => r.ReadInt16());
		Add(typeof(ushort), 6, (v, w) => w.Write((ushort)v), r => r.ReadUInt16());
		Add(typeof(int), 7, (v, w) => w.Write((int)v), r => r.ReadInt32());
		Add(typeof(uint), 8, (v, w) => w.Write((uint)v), r => r.ReadUInt32());
		Add(typeof(long), 9, (v, w) => w.Write((long)v), r => r.ReadInt64());
		Add(typeof(ulong), 10, (v, w) => w.Write((ulong)v), r => r.ReadUInt64());
		Add(typeof(float), 11, (v, w) => w.Write((float)v), r => r.ReadSingle());
		Add(typeof(double), 12, (v, w) => w.Write((double)v), r => r.ReadDouble());
		Add(typeof(decimal), 13, (v, w) => w.Write((decimal)v), r => r.ReadDecimal());
		// A string is preceded by a flag, so null comes back as null.
		Add(typeof(string), 14, (v, w) => {
			w.Write(v != null);
			if (v != null)
				w.Write((string)v);
		}, r => r.ReadBoolean() ? r.ReadString() : null);
		Add(typeof(DateTime), 15, (v, w) => w.Write(((DateTime)v).ToBinary()), r => DateTime.FromBinary(r.ReadInt64()));
		Add(typeof(TimeSpan), 16, (v, w) => w.Write(((TimeSpan)v).Ticks), r => new TimeSpan(r.ReadInt64()));
		Add(typeof(Vector2), 17, (v, w) => {
			Vector2 d = (Vector2)v;
			w.Write(d.x); w.Write(d.y);
		}, r => new Vector2(r.ReadSingle(), r.ReadSingle()));
		Add(typeof(Vector3), 18, (v, w) => {
			Vector3 d = (Vector3)v;
			w.Write(d.x); w.Write(d.y); w.Write(d.z);
		}, r => new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle()));
		Add(typeof(Quaternion), 19, (v, w) => {
			Quaternion d = (Quaternion)v;
			w.Write(d.x); w.Write(d.y); w.Write(d.z); w.Write(d.w);
		}, r => new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle()));
		Add(typeof(Color), 20, (v, w) => {
			Color d = (Color)v;
			w.Write(d.r); w.Write(d.g); w.Write(d.b); w.Write(d.a);
		}, r => new Color(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle()));

		// The game's own ES2Types (ES2UserType_*), each registered under the type it handles.
		foreach (Type t in typeof(ES2Init).Assembly.GetTypes())
		{
			if (t.IsAbstract || !typeof(ES2Type).IsAssignableFrom(t) || t.GetConstructor(Type.EmptyTypes) == null)
				continue;
			ES2Type userType = (ES2Type)Activator.CreateInstance(t);
			ES2TypeManager.types[userType.type] = userType;
		}
	}

	private static void Add(Type type, byte key, Action<object, BinaryWriter> write, Func<BinaryReader, object> read)
	{
		ES2TypeManager.types[type] = new ES2BuiltInType(type, key, write, read);
	}
}
