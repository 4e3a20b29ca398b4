using System;
using System.IO;

public class StateObfuscator
{
	private const int MIN_XOR_KEY_LENGTH = 12;

	private const uint MARK_XOR = 0xFD000000;

	private const uint NARK_AES = 0xFE000000;

	private int[] _key;

	public StateObfuscator(byte[] key)
	{
		if (key == null || key.Length < MIN_XOR_KEY_LENGTH || key.Length % 4 != 0)
		{
			throw new ArgumentException(string.Format("Key length must be minimum {0} bytes and be a multiply of 4", MIN_XOR_KEY_LENGTH));
		}
		// A 16-byte key, for example, gives four int words.
		var reader = new BinaryReader (new MemoryStream(key));
		var length = reader.BaseStream.Length / 4;
		_key = new int[length];
		for(var i = 0; i < length; i++) {
			_key[i] = reader.ReadInt32();
		}
	}

	public byte[] Obfuscate(byte[] bytes, ObfuscatorType type) {
		switch (type) {
		case ObfuscatorType.XOR: 
			var reader = new BinaryReader (new MemoryStream (bytes));
			return ObfuscateXOR (reader);			
		case ObfuscatorType.AES:
		default:
			return bytes;
		}
	}

	public byte[] Deobfuscate(byte[] bytes) {
		var reader = new BinaryReader (new MemoryStream (bytes));
		// Input shorter than four bytes cannot hold a header, and ReadUInt32 throws on it.
		var header = reader.ReadUInt32 ();
		if (header != MARK_XOR) {
			return bytes;
		}
		return DeobfuscateXOR (reader);
	}

	private byte[] ObfuscateXOR(BinaryReader reader) {
		var length = (int)(reader.BaseStream.Length - reader.BaseStream.Position);
		// Four extra bytes hold the header: 10 input bytes give 14.
		var output = new byte[length + 4];
		var writer = new BinaryWriter (new MemoryStream (output));
		writer.Write (MARK_XOR);
		DoXOR (reader, writer);
		return output;
	}

	private byte[] DeobfuscateXOR(BinaryReader reader) {
		var length = (int)(reader.BaseStream.Length - reader.BaseStream.Position);
		var output = new byte[length];
		var writer = new BinaryWriter (new MemoryStream (output));
		DoXOR (reader, writer);
		return output;
	}

	private void DoXOR(BinaryReader reader, BinaryWriter output) {
		var keyIndex = 0;
		var intSize = 4;
		var length = output.BaseStream.Length;
		// Whole words are XORed while more than four bytes remain; the last one to four bytes are
		// done singly with the key's low byte first, shifting it right by 8 each time. Example: 10
		// bytes with key words k0 to k3 use k0 and k1 as words, then two bytes of k2.
		while (output.BaseStream.Position < length) {
			var key = _key [keyIndex++ % _key.Length];
			var start = output.BaseStream.Position;
			var available = length - start;
			if (available > intSize) {
				output.Write(key ^ reader.ReadInt32());
			} else {
				for(var i = start; i < length; i++) {
					var encrypted = (byte)(key ^ reader.ReadByte()); 
					output.Write (encrypted);
					key >>= 8;
				}
			}
		}
	}

	public enum ObfuscatorType {
		XOR,
		AES
	}
}
