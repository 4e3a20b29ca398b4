// Stand-in of the Firebase SDK app: the stand-ins need no device dependencies, so they are always available.

namespace Firebase
{
	public static class FirebaseApp
	{
		/// <summary>
		/// The stand-ins (analytics recorded in the process, messaging from the server stand-in) need
		/// nothing from the device.
		/// </summary>
		public static DependencyStatus CheckDependencies()
		{
			return DependencyStatus.Available;
		}

		/// <summary>A task already completed with the CheckDependencies result.</summary>
		public static System.Threading.Tasks.Task<DependencyStatus> CheckAndFixDependenciesAsync()
		{
			return System.Threading.Tasks.Task.FromResult(CheckDependencies());
		}
	}
}
