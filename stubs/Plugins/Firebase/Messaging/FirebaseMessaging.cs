// Stand-in of the Firebase Cloud Messaging SDK: this device gets no registration token and no messages; topic subscriptions are kept in memory.
using System;
using System.Collections.Generic;

namespace Firebase.Messaging
{
	public static class FirebaseMessaging
	{
		private static readonly HashSet<string> _topics = new HashSet<string>();

		/// <summary>Never raised here: there is no messaging service to hand out a token.</summary>
		public static event EventHandler<TokenReceivedEventArgs> TokenReceived;

		/// <summary>Never raised here: no message reaches this device.</summary>
		public static event EventHandler<MessageReceivedEventArgs> MessageReceived;

		/// <summary>The topics subscribed and not unsubscribed.</summary>
		public static ICollection<string> subscribedTopics {
			get {
				lock (_topics) {
					return new List<string>(_topics);
				}
			}
		}

		public static System.Threading.Tasks.Task SubscribeAsync(string topic)
		{
			lock (_topics) {
				_topics.Add(topic);
			}
			return System.Threading.Tasks.Task.FromResult(true);
		}

		public static System.Threading.Tasks.Task UnsubscribeAsync(string topic)
		{
			lock (_topics) {
				_topics.Remove(topic);
			}
			return System.Threading.Tasks.Task.FromResult(true);
		}
	}
}
