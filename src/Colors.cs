/*
 * Holds the interface colours as static read-only values shared by the UI code; CheckableText, for
 * one, defaults its checked colour to NEGATIVE. Each is red, green, blue and alpha in 0..1, and
 * every one is fully opaque.
 */
using UnityEngine;

/// <summary>
/// Colors of the user interface.
/// </summary>
public static class Colors
{
	/// <summary>
	/// Each tier pairs a fill with a _FRAME colour whose components are all lower, e.g. common red
	/// 0.561 against 0.369.
	/// </summary>
	public static readonly Color COLLECTIBLE_COMMON = new Color(0.561f, 0.757f, 0.290f, 1.000f);
	public static readonly Color COLLECTIBLE_COMMON_FRAME = new Color(0.369f, 0.549f, 0.165f, 1.000f);
	public static readonly Color COLLECTIBLE_RARE = new Color(0.290f, 0.608f, 0.878f, 1.000f);
	public static readonly Color COLLECTIBLE_RARE_FRAME = new Color(0.165f, 0.400f, 0.659f, 1.000f);
	public static readonly Color COLLECTIBLE_UNIQUE = new Color(0.690f, 0.361f, 0.878f, 1.000f);
	public static readonly Color COLLECTIBLE_UNIQUE_FRAME = new Color(0.471f, 0.204f, 0.651f, 1.000f);
	public static readonly Color MESAGE_RECEIVED = new Color(1.000f, 0.957f, 0.839f, 1.000f);
	public static readonly Color MESAGE_SENT = new Color(0.851f, 0.949f, 0.769f, 1.000f);
	public static readonly Color NEGATIVE = new Color(0.878f, 0.227f, 0.180f, 1.000f);
	public static readonly Color POSITIVE_BUTTON = new Color(0.486f, 0.761f, 0.227f, 1.000f);
	public static readonly Color POSITIVE_BUTTON_DARK = new Color(0.333f, 0.561f, 0.133f, 1.000f);
	/// <summary>
	/// All four components at 1, the same as Unity's Color.white.
	/// </summary>
	public static readonly Color TEXT_DEFAULT_LIGHT = new Color(1.000f, 1.000f, 1.000f, 1.000f);
}
