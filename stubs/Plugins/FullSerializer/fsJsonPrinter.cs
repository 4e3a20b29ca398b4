// Replacement of the FullSerializer plugin: writes JSON text, handing on to Newtonsoft.Json.
using Newtonsoft.Json;

namespace FullSerializer
{
	public static class fsJsonPrinter
	{
		/// <summary>JSON text without whitespace.</summary>
		public static string CompressedJson(fsData data)
		{
			return data.token.ToString(Formatting.None);
		}
	}
}
