// Replacement of the FullSerializer plugin: the serializer's options that the game sets.
namespace FullSerializer
{
	public class fsConfig
	{
		/// <summary>When reading, a string holding a number may fill a number member.</summary>
		public bool CoerceStringsToNumbers = false;

		/// <summary>long and ulong values are written as JSON strings (and read from strings or numbers).</summary>
		public bool Serialize64BitIntegerAsString = false;
	}
}
