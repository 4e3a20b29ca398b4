// Replacement of the Easy Save 2 plugin: the in-memory stream a writer fills.
using System.IO;

/// <summary>
/// The bytes an ES2Writer has written so far.
/// </summary>
public class ES2Stream
{
	internal readonly MemoryStream memory = new MemoryStream();

	/// <summary>All bytes written, from the start, whatever the current position.</summary>
	public byte[] ReadAllBytes()
	{
		return memory.ToArray();
	}
}
