// Replacement of the CielaSpike Thread Ninja plugin: StartCoroutineAsync on MonoBehaviour.
using System.Collections;
using UnityEngine;

namespace CielaSpike
{
	public static class ThreadNinjaMonoBehaviourExtensions
	{
		/// <summary>
		/// Starts a routine on a worker thread; it runs there until it yields Ninja.JumpToUnity and
		/// continues as a coroutine of this behaviour until it yields Ninja.JumpBack. The returned
		/// coroutine ends when the routine does.
		/// </summary>
		public static Coroutine StartCoroutineAsync(this MonoBehaviour behaviour, IEnumerator routine, out Task task)
		{
			task = new Task(routine);
			return behaviour.StartCoroutine(task);
		}

		public static Coroutine StartCoroutineAsync(this MonoBehaviour behaviour, IEnumerator routine)
		{
			Task task;
			return behaviour.StartCoroutineAsync(routine, out task);
		}
	}
}
