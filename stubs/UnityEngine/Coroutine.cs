// Stand-in of the Unity engine: Coroutine, an IEnumerator run by the frame loop on behalf of a MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

	/// <summary>
	/// A running coroutine. A yielded IEnumerator (including a CustomYieldInstruction) runs nested, inside this
	/// one; any other yielded value is what it waits for: null one frame, WaitForSeconds scaled time,
	/// WaitForFixedUpdate the next FixedUpdate, a Coroutine its end, an AsyncOperation isDone.
	/// </summary>
	public sealed class Coroutine : YieldInstruction {

		internal readonly MonoBehaviour _owner;
		internal readonly IEnumerator _routine;
		private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		private object _waitingFor;
		private int _yieldFrame;
		private float _resumeTime;
		internal bool _done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
			_owner = owner;
			_routine = routine;
			_stack.Push(routine);
		}

		internal void Stop() {
			_done = true;
			_stack.Clear();
		}

		/// <summary>
		/// Whether what it waits for is over, in the FixedUpdate phase or the Update phase of a frame (never in
		/// the frame it yielded).
		/// </summary>
		internal bool IsReady(bool fixedPhase) {
			if (_done || Time.frameCount <= _yieldFrame) {
				return false;
			}
			if (_waitingFor is WaitForFixedUpdate || fixedPhase) {
				return _waitingFor is WaitForFixedUpdate && fixedPhase;
			}
			if (_waitingFor is WaitForSeconds) {
				return Time.time >= _resumeTime;
			}
			Coroutine other = _waitingFor as Coroutine;
			if (other != null) {
				return other._done;
			}
			AsyncOperation operation = _waitingFor as AsyncOperation;
			if (operation != null) {
				return operation.isDone;
			}
			return true;
		}

		/// <summary>Runs the coroutine up to its next wait, or its end.</summary>
		internal void Step() {
			while (!_done) {
				IEnumerator top = _stack.Peek();
				bool more;
				try {
					more = top.MoveNext();
				} catch (Exception e) {
					Debug.LogException(e);
					Stop();
					return;
				}
				if (_done) {
					return;
				}
				if (!more) {
					_stack.Pop();
					if (_stack.Count == 0) {
						Stop();
						return;
					}
					continue;
				}
				object current = top.Current;
				IEnumerator nested = current as IEnumerator;
				if (nested != null) {
					_stack.Push(nested);
					continue;
				}
				_waitingFor = current;
				_yieldFrame = Time.frameCount;
				WaitForSeconds seconds = current as WaitForSeconds;
				if (seconds != null) {
					_resumeTime = Time.time + seconds._seconds;
				}
				return;
			}
		}
	}
}
