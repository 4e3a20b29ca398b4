/*
 * Reads and writes clipboard text through Unity's system copy buffer.
 */
using UnityEngine;

internal class EditorBoard : IBoard
{
	public EditorBoard()
	{
	}
	
	public void SetText(string str)
	{
		GUIUtility.systemCopyBuffer = str;
	}
	
	public string GetText()
	{
		return  GUIUtility.systemCopyBuffer;
	}
}
