/*
 * Fills the credits list's four section labels with localized text once, in Awake, by finding each
 * Text child under the list content and assigning a SmartLocalization string. ApplyObject ignores
 * its argument, so the panel never depends on the object passed in.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CreditsPanel : View {

    Transform _content;

    Text _coreTeamLabel;
    Text _restOfTeamLabel;
    Text _specialThanksLabel;
    Text _noAnimalsWereHarmed;

    void Awake() {
        // Find returns null for a missing path, so renaming any child in this hierarchy makes
        // these lookups throw.
        _content = transform.Find("ListView/Viewport/Content").transform;

        _coreTeamLabel = _content.Find("CoreTeamLabel").GetComponent<Text>();
        _restOfTeamLabel = _content.Find("RestOfTeamLabel").GetComponent<Text>();
        _specialThanksLabel = _content.Find("SpecialThanksLabel").GetComponent<Text>();
        _noAnimalsWereHarmed = _content.Find("Other").GetComponent<Text>();

        _coreTeamLabel.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Panel.Settings.DorroNiaTeam");
        _restOfTeamLabel.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Panel.Settings.CoCreators");
        _specialThanksLabel.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Panel.Settings.SpecialThanks");
        _noAnimalsWereHarmed.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Panel.Settings.NoAnimalsWereHarmed");
    }

    protected override void ApplyObject(object obj) {

    }
}
