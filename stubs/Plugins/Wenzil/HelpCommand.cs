// Replacement of the Wenzil Console plugin: the built-in "help" command.
using System.Text;

namespace Wenzil.Console.Commands
{
	public static class HelpCommand
	{
		public static readonly string name = "help";
		public static readonly string description = "Lists the commands, or describes one.";
		public static readonly string usage = "help [command]";

		public static string Execute(params string[] args)
		{
			if (args.Length > 0)
			{
				ConsoleCommand command;
				if (!ConsoleCommandsDatabase.TryGetCommand(args[0], out command))
					return "Command " + args[0] + " not found.";
				return string.Format("{0}: {1}\nUsage: {2}", command.name, command.description, command.usage);
			}
			var text = new StringBuilder("Commands:");
			foreach (ConsoleCommand command in ConsoleCommandsDatabase.commands)
				text.AppendFormat("\n{0}: {1}", command.name, command.description);
			return text.ToString();
		}
	}
}
