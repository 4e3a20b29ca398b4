// Replacement of the Wenzil Console plugin: the registry of console commands and their execution.
using System;
using System.Collections.Generic;

namespace Wenzil.Console
{
	/// <summary>
	/// Console commands by name (case-insensitive). Registering a name again replaces the command.
	/// </summary>
	public static class ConsoleCommandsDatabase
	{
		private static readonly Dictionary<string, ConsoleCommand> _database = new Dictionary<string, ConsoleCommand>(StringComparer.OrdinalIgnoreCase);

		public static IEnumerable<ConsoleCommand> commands
		{
			get { return _database.Values; }
		}

		public static void RegisterCommand(string command, string description, string usage, ConsoleCommandCallback callback)
		{
			_database[command] = new ConsoleCommand(command, description, usage, callback);
		}

		/// <summary>Runs a command; an unknown name answers so.</summary>
		public static string ExecuteCommand(string command, params string[] args)
		{
			ConsoleCommand cmd;
			if (!TryGetCommand(command, out cmd))
				return "Command " + command + " not found.";
			return cmd.callback(args);
		}

		public static bool TryGetCommand(string command, out ConsoleCommand result)
		{
			return _database.TryGetValue(command, out result);
		}
	}
}
