// Stand-in of the Unity engine: Debug, logging to standard output (and to Application.logMessageReceived).
using System;

namespace UnityEngine {

	public static class Debug {

		/// <summary>A release player build unless Headless.DevelopmentBuild.</summary>
		public static bool isDebugBuild {
			get { return Headless.DevelopmentBuild; }
		}

		public static void Log(object message) {
			Write(LogType.Log, ToText(message), string.Empty);
		}

		public static void LogFormat(string format, params object[] args) {
			Write(LogType.Log, string.Format(format, args), string.Empty);
		}

		public static void LogWarning(object message) {
			Write(LogType.Warning, ToText(message), string.Empty);
		}

		public static void LogWarningFormat(string format, params object[] args) {
			Write(LogType.Warning, string.Format(format, args), string.Empty);
		}

		public static void LogError(object message) {
			Write(LogType.Error, ToText(message), string.Empty);
		}

		public static void LogErrorFormat(string format, params object[] args) {
			Write(LogType.Error, string.Format(format, args), string.Empty);
		}

		public static void LogException(Exception exception) {
			Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? string.Empty);
		}

		private static string ToText(object message) {
			return message == null ? "Null" : message.ToString();
		}

		/// <summary>
		/// Log, warning and error calls pass an empty stack trace on to logMessageReceived, unlike
		/// Unity, which by default captures the caller's stack trace for them.
		/// </summary>
		private static void Write(LogType type, string condition, string stackTrace) {
			string prefix;
			switch (type) {
				case LogType.Warning: prefix = "Warning: "; break;
				case LogType.Error: prefix = "Error: "; break;
				case LogType.Exception: prefix = "Exception: "; break;
				default: prefix = string.Empty; break;
			}
			Console.Out.WriteLine(prefix + condition + (stackTrace.Length > 0 ? Environment.NewLine + stackTrace : string.Empty));
			Application.RaiseLogMessage(condition, stackTrace, type);
		}
	}
}
