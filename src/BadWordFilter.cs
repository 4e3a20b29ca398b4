using System;
using System.Linq;

/// <summary>
/// Checks names the player types against a list of words not allowed.
/// </summary>
public static class BadWordFilter
{
	private static readonly string[] BAD_WORDS = {
		"fuck", "shit", "bitch", "cunt", "dick", "asshole", "bastard", "nigger", "whore", "slut"
	};

	/// <summary>
	/// True when the text contains none of the words (letters compared without case; spaces,
	/// digits and signs between letters are ignored).
	/// </summary>
	public static bool IsBadWordSafe(string text)
	{
		string letters = new string(text.ToLowerInvariant().Where(char.IsLetter).ToArray());
		return !BAD_WORDS.Any(w => letters.IndexOf(w, StringComparison.Ordinal) >= 0);
	}
}
