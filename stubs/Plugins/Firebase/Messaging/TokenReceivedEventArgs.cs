// Stand-in of the Firebase Cloud Messaging SDK: the registration token handed to TokenReceived handlers.
using System;

namespace Firebase.Messaging
{
	public sealed class TokenReceivedEventArgs : EventArgs
	{
		public TokenReceivedEventArgs(string token)
		{
			Token = token;
		}

		public string Token { get; private set; }
	}
}
