/*
 * Sets up a checkable button for one language. Awake finds the child Image, Text and WideText
 * components, so SetLanguage has to run after it. SetLanguage puts the native name in both labels
 * with a language-specific font, loads a flag sprite, and leaves only the wide label visible.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class LanguageButton : CheckableButton
{
	private SmartCultureInfo _cultureInfo;
	private Image _flagImage;
	private Text _languageText;
	private Text _wideLanguageText;

	protected override void Awake()
	{
		base.Awake();
		_flagImage = transform.Find("Image").GetComponent<Image>();
		_languageText = transform.Find("Text").GetComponent<Text>();
		_wideLanguageText = transform.Find("WideText").GetComponent<Text>();
	}

	public void SetLanguage(SmartCultureInfo cultureInfo)
	{
		_cultureInfo = cultureInfo;
		_languageText.text = _cultureInfo.nativeName;
		_languageText.font = LocalizationAwareText.GetFontForLanguage(_cultureInfo.languageCode);
		_wideLanguageText.text = _cultureInfo.nativeName;
		_wideLanguageText.font = LocalizationAwareText.GetFontForLanguage(_cultureInfo.languageCode);

		// The sprite key is the English name followed by "Flag", so an englishName of "French"
		// loads "FrenchFlag".
		UIController.DisplaySprite(_cultureInfo.englishName + "Flag", _flagImage);
		_flagImage.gameObject.SetActive(false);
		_languageText.gameObject.SetActive(false);
		_wideLanguageText.gameObject.SetActive(true);
	}

	public SmartCultureInfo cultureInfo	{
		get {
			return _cultureInfo;
		}
	}
}
