using UnityEngine;

/// <summary>
/// Screen measures the game relies on.
/// </summary>
public static class ScreenHelper
{
	/// <summary>
	/// Used when the device does not tell its dpi.
	/// </summary>
	private const float DEFAULT_DPI = 160f;

	/// <summary>
	/// The screen's dots per inch.
	/// </summary>
	public static float dpi
	{
		get { return Screen.dpi > 0f ? Screen.dpi : DEFAULT_DPI; }
	}
}
