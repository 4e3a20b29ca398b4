// Stand-in of the Unity engine: AudioSourceCurveType, which curve of an AudioSource is set.
namespace UnityEngine
{
	public enum AudioSourceCurveType
	{
		CustomRolloff,
		SpatialBlend,
		ReverbZoneMix,
		Spread
	}
}
