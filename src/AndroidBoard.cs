/*
 * Passes clipboard text to and from the static setText and getText methods of a Java class.
 */
using UnityEngine;

internal class AndroidBoard : IBoard
{
	private AndroidJavaClass cb = new AndroidJavaClass("jp.ne.donuts.uniclipboard.Clipboard");
	
	public AndroidBoard()
	{
	}
	
	public void SetText(string str)
	{
		cb.CallStatic("setText", str);
	}
	
	public string GetText()
	{
		return cb.CallStatic<string>("getText");
	}
}
