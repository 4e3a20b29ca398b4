using UnityEngine;

/// <summary>
/// Opens pages and mail outside the game.
/// </summary>
public static class AppHelper
{
	public static void OpenURL(string url)
	{
		Application.OpenURL(url);
	}
}
