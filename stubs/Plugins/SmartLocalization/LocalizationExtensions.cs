// Replacement of the SmartLocalization plugin: the string extension the scripts call to look a key up.
namespace SmartLocalization {

	public static class LocalizationExtensions {

		/// <summary>The text of this key in the current language.</summary>
		public static string Localize(this string key) {
			return LanguageManager.Instance.GetTextValue(key);
		}
	}
}
