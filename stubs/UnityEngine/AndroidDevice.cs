// Stand-in of the Unity engine: the Android device behind AndroidJavaClass/AndroidJavaObject, answering the Java calls the game makes (not part of Unity's API).
using System;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine
{
	internal static class AndroidDevice
	{
		private const string UnityPlayer = "com.unity3d.player.UnityPlayer";
		private const string Activity = "com.unity3d.player.UnityPlayerActivity";
		private const string JavaFile = "java.io.File";
		private const string SystemClock = "android.os.SystemClock";
		private const string ClipboardPlugin = "jp.ne.donuts.uniclipboard.Clipboard";
		private const string AdBridge = "com.yyxx.infa.u2jgame";

		private static readonly object _lock = new object();
		private static Stopwatch _uptime;
		private static long _uptimeAtStart;
		private static string _rewardObjectName;

		/// <summary>Milliseconds since the process started, on a monotonic clock.</summary>
		private static long ElapsedRealtime()
		{
			lock (_lock) {
				if (_uptime == null) {
					_uptimeAtStart = (long)(DateTime.Now - Process.GetCurrentProcess().StartTime).TotalMilliseconds;
					_uptime = Stopwatch.StartNew();
				}
				return _uptimeAtStart + _uptime.ElapsedMilliseconds;
			}
		}

		internal static object GetStatic(string className, string fieldName, Type type)
		{
			if (className == UnityPlayer && fieldName == "currentActivity") {
				return new AndroidJavaObject(Activity, (object)null);
			}
			return Default(type, className + "." + fieldName);
		}

		internal static object Call(AndroidJavaObject target, string methodName, object[] args, Type returnType)
		{
			if (target.className == Activity && methodName == "getFilesDir") {
				return new AndroidJavaObject(JavaFile, (object)Headless.DataPath);
			}
			if (target.className == JavaFile && (methodName == "getAbsolutePath" || methodName == "getPath")) {
				return target._value as string;
			}
			return Default(returnType, target.className + "." + methodName);
		}

		internal static object CallStatic(string className, string methodName, object[] args, Type returnType)
		{
			switch (className + "." + methodName) {
				case SystemClock + ".elapsedRealtime":
				case SystemClock + ".uptimeMillis":
					return ElapsedRealtime();
				case ClipboardPlugin + ".setText":
					GUIUtility.systemCopyBuffer = args.Length > 0 ? args[0] as string : null;
					return null;
				case ClipboardPlugin + ".getText":
					return GUIUtility.systemCopyBuffer;
				case AdBridge + ".setRewardObjName":
					_rewardObjectName = args.Length > 0 ? args[0] as string : null;
					return null;
				case AdBridge + ".logi":
					Debug.Log("[ad bridge] " + (args.Length > 0 ? args[0] : ""));
					return null;
				case AdBridge + ".showPosAds":
					// No ad is ever available: the bridge answers the reward object that the video failed.
					string position = args.Length > 0 ? args[0] as string : null;
					string receiver = _rewardObjectName;
					Headless.Post(() => SendMessage(receiver, "RewardPlayFail", position));
					return null;
			}
			return Default(returnType, className + "." + methodName);
		}

		/// <summary>What a Java call nobody answers gives back: the type's default, after a log line.</summary>
		internal static object Default(Type type, string what)
		{
			Debug.Log("AndroidJava stand-in: no answer for " + what);
			if (type == typeof(void) || !type.IsValueType) return null;
			return Activator.CreateInstance(type);
		}

		/// <summary>Like UnitySendMessage: calls the named method on the behaviours of the active object of that name.</summary>
		private static void SendMessage(string objectName, string methodName, string argument)
		{
			if (string.IsNullOrEmpty(objectName)) return;
			GameObject target = GameObject.Find(objectName);
			if (target == null) {
				Debug.LogWarning("SendMessage: no object named " + objectName);
				return;
			}
			foreach (MonoBehaviour behaviour in target.GetComponents<MonoBehaviour>()) {
				MethodInfo method = behaviour.GetType().GetMethod(methodName,
					BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(string) }, null);
				if (method != null) {
					method.Invoke(behaviour, new object[] { argument });
				}
			}
		}
	}
}
