/*
 * Registers the built-in quit, help and load console commands when the component starts, passing
 * each command's name, description, usage and execute handler to the shared command database.
 */
using UnityEngine;
using Wenzil.Console.Commands;

namespace Wenzil.Console
{
    public class DefaultCommands : MonoBehaviour
    {
        private void Start()
        {
            // Registering the quit command
            string cmdQuitName = QuitCommand.name;
            string cmdQuitDesc = QuitCommand.description;
            string cmdQuitUsage = QuitCommand.usage;
            // Registration happens in Start, so these commands exist only after this component has
            // started in a loaded scene.
            ConsoleCommandsDatabase.RegisterCommand(cmdQuitName, cmdQuitDesc, cmdQuitUsage, QuitCommand.Execute);

            // Registering the help command
            string cmdHelpName = HelpCommand.name;
            string cmdHelpDesc = HelpCommand.description;
            string cmdHelpUsage = HelpCommand.usage;
            ConsoleCommandsDatabase.RegisterCommand(cmdHelpName, cmdHelpDesc, cmdHelpUsage, HelpCommand.Execute);

            // Registering the load command
            string cmdLoadName = LoadCommand.name;
            string cmdLoadDesc = LoadCommand.description;
            string cmdLoadUsage = LoadCommand.usage;
            // Load is registered last, after quit and help.
            ConsoleCommandsDatabase.RegisterCommand(cmdLoadName, cmdLoadDesc, cmdLoadUsage, LoadCommand.Execute);
        }
    }
}
