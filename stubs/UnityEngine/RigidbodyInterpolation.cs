// Stand-in of the Unity engine: RigidbodyInterpolation, how a Rigidbody's drawn pose is smoothed.
namespace UnityEngine
{
	public enum RigidbodyInterpolation
	{
		None,
		Interpolate,
		Extrapolate
	}
}
