// Stand-in of the Firebase Analytics SDK: logged events are recorded in this process only and sent nowhere.
using System.Collections.Generic;

namespace Firebase.Analytics
{
	public static class FirebaseAnalytics
	{
		public const string EventLogin = "login";

		/// <summary>One logged event: its name and parameters.</summary>
		public class LoggedEvent
		{
			public string Name;
			public Parameter[] Parameters;
		}

		private static readonly List<LoggedEvent> _loggedEvents = new List<LoggedEvent>();

		/// <summary>Every event logged in this process, oldest first.</summary>
		public static IList<LoggedEvent> loggedEvents {
			get {
				lock (_loggedEvents) {
					return _loggedEvents.ToArray();
				}
			}
		}

		public static void LogEvent(string name)
		{
			LogEvent(name, new Parameter[0]);
		}

		public static void LogEvent(string name, params Parameter[] parameters)
		{
			lock (_loggedEvents) {
				_loggedEvents.Add(new LoggedEvent { Name = name, Parameters = parameters });
			}
		}
	}
}
