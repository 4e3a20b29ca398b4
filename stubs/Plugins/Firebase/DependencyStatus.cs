// Stand-in of the Firebase SDK: whether the Firebase dependencies are usable.
namespace Firebase
{
	public enum DependencyStatus
	{
		Available,
		UnavailableMissing,
		UnavailableOther
	}
}
