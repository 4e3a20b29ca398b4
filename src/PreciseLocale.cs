using System.Globalization;

/// <summary>
/// The device's language and region, from the current culture.
/// </summary>
public static class PreciseLocale
{
	/// <summary>
	/// The two-letter language code, for example "en".
	/// </summary>
	public static string GetLanguage()
	{
		return CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
	}

	/// <summary>
	/// The region code, for example "GB"; "US" for a culture without a region.
	/// </summary>
	public static string GetRegion()
	{
		string name = CultureInfo.CurrentCulture.Name;
		int dash = name.IndexOf('-');
		return dash >= 0 ? name.Substring(dash + 1) : "US";
	}

	/// <summary>
	/// Language and region, for example "en-GB".
	/// </summary>
	public static string GetLanguageID()
	{
		return GetLanguage() + "-" + GetRegion();
	}
}
