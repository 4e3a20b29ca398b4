// Stand-in of the Unity engine: Assert of UnityEngine.Assertions; a failed assertion is logged, as in Unity, and throws only when raiseExceptions is set.
namespace UnityEngine.Assertions
{
	public static class Assert
	{
		public static bool raiseExceptions { get; set; }

		public static void IsTrue(bool condition) { IsTrue(condition, null); }

		public static void IsTrue(bool condition, string message)
		{
			if (!condition) Fail("Value was False", message);
		}

		public static void IsNotNull(object value) { IsNotNull(value, null); }

		public static void IsNotNull(object value, string message)
		{
			// A destroyed engine object counts as null, as it compares equal to null.
			bool isNull = value == null || (value is Object && (Object)value == null);
			if (isNull) Fail("Value was Null", message);
		}

		private static void Fail(string what, string message)
		{
			string text = "Assertion failed. " + what + (string.IsNullOrEmpty(message) ? "" : "\n" + message);
			if (raiseExceptions) {
				throw new AssertionException(what, message);
			}
			Debug.LogError(text);
		}
	}
}
