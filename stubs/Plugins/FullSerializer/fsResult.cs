// Replacement of the FullSerializer plugin: the outcome of a serialization call.
using System;

namespace FullSerializer
{
	/// <summary>
	/// Success or failure of a serialize/deserialize call, with the failure's message.
	/// </summary>
	public struct fsResult
	{
		private readonly string _error;

		private fsResult(string error)
		{
			_error = error;
		}

		public static readonly fsResult Success = new fsResult(null);

		public static fsResult Fail(string error)
		{
			return new fsResult(error);
		}

		public bool Succeeded
		{
			get { return _error == null; }
		}

		public bool Failed
		{
			get { return _error != null; }
		}

		/// <summary>Throws when the call failed.</summary>
		public fsResult AssertSuccessWithoutWarnings()
		{
			if (Failed)
				throw new Exception(_error);
			return this;
		}
	}
}
