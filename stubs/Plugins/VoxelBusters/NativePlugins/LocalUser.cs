// Stand-in of the VoxelBusters NativePlugins game services: the device's own player, signed in as a local player.
namespace VoxelBusters.NativePlugins
{
	public class LocalUser : User
	{
		/// <summary>The local player's identifier and name on this device.</summary>
		public const string LOCAL_PLAYER_ID = "local-player";

		public const string LOCAL_PLAYER_ALIAS = "Local Player";

		public delegate void AuthenticationCompletion(bool success, string error);

		public delegate void SignOutCompletion(bool success, string error);

		private bool _isAuthenticated;

		public LocalUser() : base(null, null)
		{
		}

		public bool IsAuthenticated {
			get { return _isAuthenticated; }
		}

		/// <summary>Signs in the device's local player at once.</summary>
		public void Authenticate(AuthenticationCompletion onCompletion)
		{
			_isAuthenticated = true;
			Identifier = LOCAL_PLAYER_ID;
			Alias = LOCAL_PLAYER_ALIAS;
			if (onCompletion != null) {
				onCompletion(true, null);
			}
		}

		public void SignOut(SignOutCompletion onCompletion)
		{
			_isAuthenticated = false;
			Identifier = null;
			Alias = null;
			if (onCompletion != null) {
				onCompletion(true, null);
			}
		}
	}
}
