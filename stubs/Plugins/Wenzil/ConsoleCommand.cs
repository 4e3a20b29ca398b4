// Replacement of the Wenzil Console plugin: one registered console command.
namespace Wenzil.Console
{
	/// <summary>Runs a command with its arguments and returns the text to show.</summary>
	public delegate string ConsoleCommandCallback(params string[] args);

	public class ConsoleCommand
	{
		public string name { get; private set; }
		public string description { get; private set; }
		public string usage { get; private set; }
		public ConsoleCommandCallback callback { get; private set; }

		public ConsoleCommand(string name, string description, string usage, ConsoleCommandCallback callback)
		{
			this.name = name;
			this.description = description;
			this.usage = usage;
			this.callback = callback;
		}
	}
}
