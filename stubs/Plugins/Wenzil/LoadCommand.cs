// Replacement of the Wenzil Console plugin: the built-in "load" command (loads a scene by name).
using UnityEngine.SceneManagement;

namespace Wenzil.Console.Commands
{
	public static class LoadCommand
	{
		public static readonly string name = "load";
		public static readonly string description = "Loads a scene.";
		public static readonly string usage = "load <scene name>";

		public static string Execute(params string[] args)
		{
			if (args.Length == 0)
				return "Usage: " + usage;
			SceneManager.LoadScene(args[0]);
			return "Loading scene " + args[0] + "...";
		}
	}
}
