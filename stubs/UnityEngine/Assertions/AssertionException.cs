// Stand-in of the Unity engine: AssertionException, thrown by a failed Assert when raiseExceptions is set.
using System;

namespace UnityEngine.Assertions
{
	public class AssertionException : Exception
	{
		public AssertionException(string message, string userMessage)
			: base(string.IsNullOrEmpty(userMessage) ? message : message + "\n" + userMessage)
		{
		}
	}
}
