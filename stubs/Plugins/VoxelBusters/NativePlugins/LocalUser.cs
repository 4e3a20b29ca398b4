// Stand-in of the VoxelBusters NativePlugins game services: the device's own player, whose sign-in always fails here (not signed in).
namespace VoxelBusters.NativePlugins
{
	public class LocalUser : User
	{
		public delegate void AuthenticationCompletion(bool success, string error);

		public delegate void SignOutCompletion(bool success, string error);

		private bool _isAuthenticated;

		public LocalUser() : base(null, null)
		{
		}

		public bool IsAuthenticated {
			get { return _isAuthenticated; }
		}

		/// <summary>
		/// There is no platform game service on this device, so the sign-in fails and the user stays
		/// signed out (no identifier).
		/// </summary>
		public void Authenticate(AuthenticationCompletion onCompletion)
		{
			_isAuthenticated = false;
			Identifier = null;
			Alias = null;
			if (onCompletion != null) {
				onCompletion(false, GameServices.NOT_AVAILABLE);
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
