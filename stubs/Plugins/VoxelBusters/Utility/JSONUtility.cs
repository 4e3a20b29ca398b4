// Replacement of the VoxelBusters Utility JSON helper: lists and dictionaries to JSON text (Newtonsoft.Json) and back (MiniJson).
using Newtonsoft.Json;

namespace VoxelBusters.Utility
{
	public static class JSONUtility
	{
		public static string ToJSON(object _object)
		{
			return JsonConvert.SerializeObject(_object);
		}

		/// <summary>
		/// Objects come back as Dictionary&lt;string, object&gt; (an IDictionary), arrays as List&lt;object&gt; (an
		/// IList); text that is not JSON gives null.
		/// </summary>
		public static object FromJSON(string _inputJSONString)
		{
			return MiniJson.JsonDecode(_inputJSONString);
		}
	}
}
