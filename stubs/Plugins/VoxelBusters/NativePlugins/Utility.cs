// Stand-in of the VoxelBusters NativePlugins utility service: facts about the installed app.
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
	public class Utility
	{
		/// <summary>The app's bundle version string (e.g. "1.2.63"), as the engine reports it.</summary>
		public string GetBundleVersion()
		{
			return Application.version;
		}
	}
}
