// Stand-in of the Unity engine: MonoBehaviour, a script component receiving engine messages by name, with coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	public class MonoBehaviour : Behaviour {

		private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> _messageCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		internal bool _awoken;
		internal bool _started;
		/// <summary>OnEnable was sent and OnDisable not yet.</summary>
		internal bool _enabledActive;

		/// <summary>
		/// Starts a coroutine on this behaviour: it runs now up to its first yield, then the frame loop resumes it.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine) {
			if (!gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine coroutine = new Coroutine(this, routine);
			EngineLoop.AddCoroutine(coroutine);
			coroutine.Step();
			return coroutine;
		}

		public void StopCoroutine(IEnumerator routine) {
			EngineLoop.StopCoroutines(this, routine);
		}

		public void StopCoroutine(Coroutine routine) {
			if (routine != null && routine._owner == this) {
				routine.Stop();
			}
		}

		public void StopAllCoroutines() {
			EngineLoop.StopCoroutines(this, null);
		}

		/// <summary>Calls the named method of this behaviour after time seconds of scaled time.</summary>
		public void Invoke(string methodName, float time) {
			EngineLoop.AddInvoke(this, methodName, time, -1f);
		}

		/// <summary>Calls the named method after time seconds, then every repeatRate seconds.</summary>
		public void InvokeRepeating(string methodName, float time, float repeatRate) {
			EngineLoop.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke(string methodName) {
			EngineLoop.CancelInvokes(this, methodName);
		}

		internal override void OnEnabledChanged() {
			if (!_awoken || EngineLoop.Suspended || _destroyed || !gameObject.activeInHierarchy) {
				return;
			}
			if (enabled && !_enabledActive) {
				_enabledActive = true;
				SendMessageToSelf("OnEnable");
			} else if (!enabled && _enabledActive) {
				_enabledActive = false;
				SendMessageToSelf("OnDisable");
			}
		}

		/// <summary>Whether this behaviour's class (or a base class under MonoBehaviour) declares the message.</summary>
		internal bool HasMessage(string message, int argCount = 0) {
			return FindMessage(GetType(), message, argCount) != null;
		}

		/// <summary>
		/// Calls the named method if the class declares one (any visibility, most derived first), as Unity sends
		/// its messages. An exception is logged, not thrown; a method returning IEnumerator starts as a coroutine.
		/// </summary>
		internal void SendMessageToSelf(string message, params object[] args) {
			MethodInfo method = FindMessage(GetType(), message, args.Length);
			if (method == null) {
				return;
			}
			try {
				object result = method.Invoke(this, args.Length == 0 ? null : args);
				IEnumerator routine = result as IEnumerator;
				if (routine != null) {
					StartCoroutine(routine);
				}
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException ?? e);
			} catch (Exception e) {
				Debug.LogException(e);
			}
		}

		private static MethodInfo FindMessage(Type type, string message, int argCount) {
			Dictionary<string, MethodInfo> methods;
			lock (_messageCache) {
				if (!_messageCache.TryGetValue(type, out methods)) {
					methods = new Dictionary<string, MethodInfo>();
					_messageCache[type] = methods;
				}
				string key = argCount == 0 ? message : message + "/" + argCount;
				MethodInfo method;
				if (!methods.TryGetValue(key, out method)) {
					method = LookUp(type, message, argCount);
					methods[key] = method;
				}
				return method;
			}
		}

		private static MethodInfo LookUp(Type type, string message, int argCount) {
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach (MethodInfo method in t.GetMethods(flags)) {
					if (method.Name == message && !method.IsGenericMethodDefinition && method.GetParameters().Length == argCount) {
						return method;
					}
				}
			}
			return null;
		}
	}
}
