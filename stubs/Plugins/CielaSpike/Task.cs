// Replacement of the CielaSpike Thread Ninja plugin: a routine that runs partly on a worker thread and partly on the frame loop.
using System;
using System.Collections;
using System.Threading;
using UnityEngine;

namespace CielaSpike
{
	/// <summary>
	/// Runs a routine, starting on a worker thread. The Task is itself the coroutine the frame loop
	/// steps: while the routine runs on its worker thread each step just waits a frame; once the
	/// routine yields Ninja.JumpToUnity the steps run the routine on the main thread and hand its
	/// other yields (WaitForSeconds, requests, nested coroutines) to the coroutine runner, until it
	/// yields Ninja.JumpBack. Values yielded on the worker thread other than JumpToUnity are skipped.
	/// </summary>
	public class Task : IEnumerator
	{
		private readonly IEnumerator _routine;
		private readonly object _lock = new object();

		private bool _onWorker = true;
		private bool _workerRunning;
		private bool _workerReachedUnity;
		private bool _finished;
		private bool _cancelRequested;
		private object _current;
		private TaskState _state = TaskState.Init;
		private Exception _exception;

		public Task(IEnumerator routine)
		{
			_routine = routine;
		}

		public TaskState State
		{
			get { lock (_lock) return _state; }
		}

		/// <summary>The exception the routine threw, when State is Error.</summary>
		public Exception Exception
		{
			get { lock (_lock) return _exception; }
		}

		/// <summary>Stops the routine at its next yield.</summary>
		public void Cancel()
		{
			lock (_lock)
			{
				if (_state == TaskState.Init || _state == TaskState.Running)
					_cancelRequested = true;
			}
		}

		/// <summary>A coroutine that ends when the task has ended (done, cancelled or failed).</summary>
		public IEnumerator Wait()
		{
			while (State == TaskState.Init || State == TaskState.Running)
				yield return null;
		}

		public object Current
		{
			get { return _current; }
		}

		public void Reset()
		{
			throw new NotSupportedException("A Task cannot be reset.");
		}

		/// <summary>One step on the frame loop; false when the routine has ended.</summary>
		public bool MoveNext()
		{
			_current = null;
			lock (_lock)
			{
				if (_state == TaskState.Init)
					_state = TaskState.Running;
				if (_state != TaskState.Running)
					return false;
				if (_onWorker)
				{
					if (_workerRunning)
						return true;
					if (_finished)
						return End(TaskState.Done);
					if (_exception != null)
						return End(TaskState.Error);
					if (_cancelRequested)
						return End(TaskState.Cancelled);
					if (!_workerReachedUnity)
					{
						StartWorker();
						return true;
					}
					_onWorker = false;
					_workerReachedUnity = false;
				}
			}

			// On the main thread: run the routine until it yields something for the frame loop.
			while (true)
			{
				if (_cancelRequested)
					return EndLocked(TaskState.Cancelled);
				bool hasNext;
				try
				{
					hasNext = _routine.MoveNext();
				}
				catch (Exception e)
				{
					_exception = e;
					Debug.LogException(e);
					return EndLocked(TaskState.Error);
				}
				if (!hasNext)
					return EndLocked(TaskState.Done);
				object yielded = _routine.Current;
				if (yielded == Ninja.JumpToUnity)
					continue;
				if (yielded == Ninja.JumpBack)
				{
					lock (_lock)
					{
						_onWorker = true;
						StartWorker();
					}
					return true;
				}
				_current = yielded;
				return true;
			}
		}

		private void StartWorker()
		{
			_workerRunning = true;
			var thread = new Thread(RunOnWorker);
			thread.IsBackground = true;
			thread.Name = "ThreadNinja";
			thread.Start();
		}

		/// <summary>Runs the routine on the worker thread until it ends or yields JumpToUnity.</summary>
		private void RunOnWorker()
		{
			bool finished = false;
			bool reachedUnity = false;
			Exception exception = null;
			try
			{
				while (!_cancelRequested)
				{
					if (!_routine.MoveNext())
					{
						finished = true;
						break;
					}
					if (_routine.Current == Ninja.JumpToUnity)
					{
						reachedUnity = true;
						break;
					}
				}
			}
			catch (Exception e)
			{
				exception = e;
			}
			lock (_lock)
			{
				_finished = finished;
				_workerReachedUnity = reachedUnity;
				_exception = exception;
				_workerRunning = false;
			}
			if (exception != null)
				Debug.LogException(exception);
		}

		private bool End(TaskState state)
		{
			_state = state;
			return false;
		}

		private bool EndLocked(TaskState state)
		{
			lock (_lock)
				return End(state);
		}
	}
}
