// Stand-in of the Unity engine: AudioRolloffMode, how a 3D sound fades with distance.
namespace UnityEngine
{
	public enum AudioRolloffMode
	{
		Logarithmic,
		Linear,
		Custom
	}
}
