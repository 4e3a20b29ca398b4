// Stand-in of the Firebase Cloud Messaging SDK: a received message (id, type, data, error).
using System.Collections.Generic;

namespace Firebase.Messaging
{
	public sealed class FirebaseMessage
	{
		public FirebaseMessage(string messageId, string messageType, IDictionary<string, string> data, string error, string errorDescription)
		{
			MessageId = messageId;
			MessageType = messageType;
			Data = data;
			Error = error;
			ErrorDescription = errorDescription;
		}

		public string MessageId { get; private set; }

		public string MessageType { get; private set; }

		public IDictionary<string, string> Data { get; private set; }

		public string Error { get; private set; }

		public string ErrorDescription { get; private set; }
	}
}
