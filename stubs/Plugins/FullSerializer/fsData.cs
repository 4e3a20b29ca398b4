// Replacement of the FullSerializer plugin: a parsed JSON value, held as a Newtonsoft.Json token.
using Newtonsoft.Json.Linq;

namespace FullSerializer
{
	/// <summary>
	/// A JSON value (object, array, string, number, bool or null).
	/// </summary>
	public sealed class fsData
	{
		internal readonly JToken token;

		internal fsData(JToken token)
		{
			this.token = token ?? JValue.CreateNull();
		}

		public override string ToString()
		{
			return fsJsonPrinter.CompressedJson(this);
		}
	}
}
