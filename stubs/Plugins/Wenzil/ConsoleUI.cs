// Replacement of the Wenzil Console plugin: the console component; lines ended in its input field (or submitted) run as commands and their output is logged (standard output through Debug.Log) and kept.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Wenzil.Console
{
	/// <summary>
	/// The in-game console. Headless there is nothing to draw: the open state is kept, each
	/// submitted line is split on spaces into a command and its arguments and run through
	/// ConsoleCommandsDatabase, and the input and output lines are kept in <see cref="lines"/> and
	/// logged.
	/// </summary>
	public class ConsoleUI : MonoBehaviour
	{
		private readonly List<string> _lines = new List<string>();

		/// <summary>Where the player types a line: ending the edit runs it and clears the field.</summary>
		public InputField inputField;

		private void Awake()
		{
			if (inputField == null)
				inputField = GetComponentInChildren<InputField>(true);
			if (inputField != null)
				inputField.onEndEdit.AddListener(OnInputEnded);
		}

		private void OnInputEnded(string input)
		{
			OnSubmit(input);
			inputField.text = string.Empty;
		}

		public bool isConsoleOpen { get; private set; }

		/// <summary>Every line shown so far: submitted input and command output.</summary>
		public List<string> lines
		{
			get { return _lines; }
		}

		public void ToggleConsole()
		{
			isConsoleOpen = !isConsoleOpen;
		}

		public void OpenConsole()
		{
			isConsoleOpen = true;
		}

		public void CloseConsole()
		{
			isConsoleOpen = false;
		}

		/// <summary>Runs one input line; empty input does nothing.</summary>
		public void OnSubmit(string input)
		{
			string[] parts = input.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0)
				return;
			AddNewOutputLine("> " + input);
			string[] args = new string[parts.Length - 1];
			Array.Copy(parts, 1, args, 0, args.Length);
			AddNewOutputLine(ConsoleCommandsDatabase.ExecuteCommand(parts[0], args));
		}

		public void AddNewOutputLine(string line)
		{
			_lines.Add(line);
			Debug.Log("[Console] " + line);
		}
	}
}
