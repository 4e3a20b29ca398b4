// Stand-in of the Unity engine: WaitUntil, suspends a coroutine until a condition holds.
using System;

namespace UnityEngine {

	public sealed class WaitUntil : CustomYieldInstruction {

		private readonly Func<bool> _predicate;

		public WaitUntil(Func<bool> predicate) {
			_predicate = predicate;
		}

		public override bool keepWaiting {
			get { return !_predicate(); }
		}
	}
}
