using UnityEngine;

public class UniClipboard
{
	private static IBoard _board;
	private static IBoard board
	{
		get
		{
			if(_board == null)
			{
#if UNITY_ANDROID && !UNITY_EDITOR
				_board = new AndroidBoard();
#elif UNITY_EDITOR
				_board = new EditorBoard();
#endif
			}
			return _board;
		}
	}
	
	public static void SetText(string str)
	{
		if(board == null)
		{
			GUIUtility.systemCopyBuffer = str;
			return;
		}
		board.SetText(str);
	}
	
	public static string GetText()
	{
		if(board == null)
			return GUIUtility.systemCopyBuffer;
		return board.GetText();
	}
}
