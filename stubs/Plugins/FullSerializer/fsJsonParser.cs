// Replacement of the FullSerializer plugin: parses JSON text, handing on to Newtonsoft.Json.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;

namespace FullSerializer
{
	public static class fsJsonParser
	{
		/// <summary>Parses JSON text; throws on malformed input.</summary>
		public static fsData Parse(string input)
		{
			using (var reader = new JsonTextReader(new StringReader(input)))
			{
				// Numbers and dates are kept as written, so strings stay strings and the
				// deserializer converts them where the target member asks.
				reader.DateParseHandling = DateParseHandling.None;
				reader.FloatParseHandling = FloatParseHandling.Double;
				return new fsData(JToken.ReadFrom(reader));
			}
		}
	}
}
