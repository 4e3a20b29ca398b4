/*
 * Builds the language list in settings. It creates one LanguageButton per supported culture, or
 * only for the loaded culture when Utils.ALLOW_LANGUAGE_SELECT is false, and checks the button for
 * the loaded language. Choosing a different language stores its code in the settings, updates the
 * check marks, dismisses the enclosing Panel, saves state synchronously and reloads the game.
 */
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class LanguagesPanel : View
{
    private Transform _content;

    private List<LanguageButton> _languageButtons = new List<LanguageButton>();

    private void Awake()
    {
        transform.Find("ListView/Viewport/Content/LabelBG/LanguagesLabel").GetComponent<Text>().text = Utils.GetLocalized("Panel.Settings.Languages");
        
        _content = transform.Find("ListView/Viewport/Content/Panel");

        var pc = new PrefabInstanceCreator(_content, Prefabs.UI_LANGUAGE_BUTTON, reuseCreatedRecords: true);

        var i = 0;
        foreach (var supportedLanguage in Utils.ALLOW_LANGUAGE_SELECT
            ? LanguageManager.Instance.GetSupportedLanguages()
            : new List<SmartCultureInfo>() {LanguageManager.Instance.CurrentlyLoadedCulture})
        {
            // Copied into a loop-local so the lambda below captures this iteration's culture.
            var currentCultureInfo = supportedLanguage;
            
            string selectedLanguage = LanguageManager.Instance.CurrentlyLoadedCulture.languageCode;
            
            pc.GetInstance(i++, o =>
            {
                
                var lb = o.GetComponent<LanguageButton>();
                // Kept so that RefreshLanguageButtons can re-evaluate every check mark later.
                _languageButtons.Add(lb);
                
                lb.SetLanguage(currentCultureInfo);
                // The handler reads lb.cultureInfo at click time, which is the value SetLanguage
                // stored on the button, not the loop variable.
                lb.onClick.AddListener(() => SetLanguage(lb.cultureInfo));
                lb.isChecked = lb.cultureInfo.languageCode == selectedLanguage;
            });
        }
        
        pc.RemoveUnused();
    }

    private void SetLanguage(SmartCultureInfo cultureInfo)
    {
        string selectedLanguage = LanguageManager.Instance.CurrentlyLoadedCulture.languageCode;

        // Picking the language that is already loaded does nothing, so no save or reload happens.
        if (cultureInfo.languageCode != selectedLanguage)
        {
            GameController.settings.languageCode = cultureInfo.languageCode;

            RefreshLanguageButtons(cultureInfo.languageCode);
            GetComponentInParent<Panel>().Dismiss();
            
            // The order matters. The new code is in settings before the synchronous save runs, and
            // the save finishes before ReloadGame starts.
            GameController.serializer.SaveStateSync();
            GameController.instance.ReloadGame();
        }
    }

    private void RefreshLanguageButtons(string languageCode)
    {
        // Update selected button state
        foreach (var languageButton in _languageButtons)
        {
            languageButton.isChecked = languageButton.cultureInfo.languageCode == languageCode;
        }
    }

    protected override void ApplyObject(object obj)
    {}
}
