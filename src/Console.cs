using UnityEngine;

/// <summary>
/// Defines a delegate for the event, when something is logged to the console.
/// </summary>
/// <param name="line"></param>
public delegate void OnConsoleLog(string line);
