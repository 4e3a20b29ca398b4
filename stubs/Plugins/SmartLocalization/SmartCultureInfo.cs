// Replacement of the SmartLocalization plugin: one language the game can be shown in.
namespace SmartLocalization
{
	/// <summary>
	/// A supported language: its code (e.g. "en", "pt-BR") and its names in English and in itself.
	/// </summary>
	public class SmartCultureInfo
	{
		public string languageCode;
		public string englishName;
		public string nativeName;

		public SmartCultureInfo(string languageCode, string englishName, string nativeName)
		{
			this.languageCode = languageCode;
			this.englishName = englishName;
			this.nativeName = nativeName;
		}
	}
}
