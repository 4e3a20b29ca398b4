// Replacement of the Wenzil Console plugin: the built-in "quit" command.
using UnityEngine;

namespace Wenzil.Console.Commands
{
	public static class QuitCommand
	{
		public static readonly string name = "quit";
		public static readonly string description = "Quits the application.";
		public static readonly string usage = "quit";

		public static string Execute(params string[] args)
		{
			Application.Quit();
			return "Quitting...";
		}
	}
}
