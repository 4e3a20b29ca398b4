using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gives its Text the font that can draw the current language.
/// </summary>
[RequireComponent(typeof(Text))]
public class LocalizationAwareText : MonoBehaviour {
	public const string DEFAULT_FONT = "Fonts/Default";
	public const string CJK_FONT = "Fonts/CJK";

	private void OnEnable() {
		GetComponent<Text>().font = GetFontForLanguage(LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
	}

	/// <summary>
	/// Chinese, Japanese and Korean need the CJK font; the other languages use the default one.
	/// </summary>
	public static Font GetFontForLanguage(string languageCode) {
		string code = languageCode.ToLowerInvariant();
		bool cjk = code.StartsWith("zh") || code.StartsWith("ja") || code.StartsWith("ko");
		return Resources.Load<Font>(cjk ? CJK_FONT : DEFAULT_FONT);
	}
}
