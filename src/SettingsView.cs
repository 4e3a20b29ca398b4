/*
 * Switches the settings screen between five content panels driven by a tab group. ApplyObject
 * picks a panel index from an int argument, or else from the current tab, falling back to general
 * when no tab is selected. It then shows only that panel and sets the enclosing Panel's title from
 * the matching localization key. Tab changes route back into ApplyObject. Awake also hides several
 * fixed children: the connections and info rows of the general panel, the credits panel, and the
 * guide panel's two guide buttons, help label and header.
 */
using UnityEngine;

public class SettingsView : View
{
    /// <summary>
    /// These indices double as positions in TITLE_KEYS and are compared with the tab index, so the
    /// tab order in the hierarchy must match them.
    /// </summary>
    private const int SETTINGS_GENERAL = 0;
    private const int SETTINGS_NOTIFICATIONS = 1;
    private const int SETTINGS_LANGUAGES = 2;
    private const int SETTINGS_CREDITS = 3;
    private const int SETTINGS_GUIDE = 4;
    
    /// <summary>
    /// Indexed by panel number. Any index outside 0 to 4 throws in ApplyObject.
    /// </summary>
    private static string[] TITLE_KEYS = 
        new[]
        {
            "Panel.Settings.Title",
            "Panel.Settings.Notifications",
            "Panel.Settings.Languages",
            "Panel.Settings.Credits",
            "Panel.Help.Help"
        };

    private Transform _generalSettingsPanel;
    private Transform _notificationsPanel;
    private Transform _languagesPanel;
    private Transform _creditsPanel;
    private Transform _guidePanel;

    private TabGroup _tabs;
    private PlayerStateMarker _stateErrorMarker;

    protected void Awake()
    {
        _tabs = transform.Find("Header/Categories").GetComponent<TabGroup>();
        // Assigned rather than added, so this replaces any handler set earlier on the tab group.
        _tabs.onTabChanged = OnTabChanged;

        _generalSettingsPanel = transform.Find("Content/GeneralSettingsPanel");
        _notificationsPanel = transform.Find("Content/NotificationsPanel");
        _languagesPanel = transform.Find("Content/LanguagesPanel");
        _creditsPanel = transform.Find("Content/CreditsPanel");
        _guidePanel = transform.Find("Content/GuidePanel");

        _stateErrorMarker = transform.Find("Header/StateMarker").GetComponent<PlayerStateMarker>();
        
        
        
        // Откючение  сетевого подключения
        Transform localtransform = transform.Find("Content/GeneralSettingsPanel/ListView/Viewport/Content/Conections");
        
        // Each hide is guarded by the Unity object's null check, so a missing child is skipped
        // instead of throwing. Each hit is logged through MelvoNorCall.
        if (localtransform){
            MelvoNorCall.GetInstance().logi("Content/GeneralSettingsPanel/ListView/Viewport/Content/Conections active false");
            localtransform.gameObject.active = false;
        }
        
        
        // Скрытие Content/GeneralSettingsPanel/ListView/Viewport/Content/Info
        localtransform             = transform.Find("Content/GeneralSettingsPanel/ListView/Viewport/Content/Info");
        
        if (localtransform){
            MelvoNorCall.GetInstance().logi("Content/GeneralSettingsPanel/ListView/Viewport/Content/Info active false");
            localtransform.gameObject.active = false;
        }
        
        
        // Скрытие  Content/CreditsPanel
        localtransform             = transform.Find("Content/CreditsPanel");
        
        if (localtransform){
            MelvoNorCall.GetInstance().logi("Content/CreditsPanel");
            localtransform.gameObject.active = false;
        }
        
        // Content/GuidePanel/ListView/Viewport/Content/AdvancedGuideButton - выключаем кнопку (не требуется по фзтч)
        localtransform             = transform.Find("Content/GuidePanel/ListView/Viewport/Content/AdvancedGuideButton");
        
        if (localtransform){
            MelvoNorCall.GetInstance().logi("Content/GuidePanel/ListView/Viewport/Content/AdvancedGuideButton active false");
            localtransform.gameObject.active = false;
        }
        
        // Content/GuidePanel/ListView/Viewport/Content/BeginnerGuideButton - выключаем кнопку (не требуется по фзтч)
        localtransform             = transform.Find("Content/GuidePanel/ListView/Viewport/Content/BeginnerGuideButton");
        
        if (localtransform){
            MelvoNorCall.GetInstance().logi("Content/GuidePanel/ListView/Viewport/Content/AdvancedGuideButton active false");
            localtransform.gameObject.active = false;
        }
        
        // Content/GuidePanel/ListView/Viewport/Content/HelpLabel - выключаем подпись  (не требуется по фзтч)
        localtransform             = transform.Find("Content/GuidePanel/ListView/Viewport/Content/HelpLabel");
        
        if (localtransform){
            MelvoNorCall.GetInstance().logi("Content/GuidePanel/ListView/Viewport/Content/HelpLabel active false");
            localtransform.gameObject.active = false;
        }
        
        // Content/GuidePanel/ListView/Viewport/Content/LabelBG - выключаем заголовок Help (не требуется по фзтч)
        localtransform             = transform.Find("Content/GuidePanel/ListView/Viewport/Content/LabelBG");
        
        if (localtransform){
            MelvoNorCall.GetInstance().logi("Content/GuidePanel/ListView/Viewport/Content/HelpLabel active false");
            localtransform.gameObject.active = false;
        }
        
    }

    protected override void ApplyObject(object obj)
    {
        // The state marker is refreshed on every apply, including each tab change.
        _stateErrorMarker.SetState(PlayerStateMarker.ResolveState(GameController.playerManager.player, null));
        
        // A negative current means no tab is selected, which falls back to the general panel.
        var panelNumber = _tabs.current < 0 ? SETTINGS_GENERAL : _tabs.current;

        // An int argument overrides the tab. For example, ApplyObject(2) shows the languages panel
        // and titles it from Panel.Settings.Languages, without changing which tab is selected.
        if (obj != null && obj is int)
        {
            panelNumber = (int)obj;
        }

        ChangePanelsVisibility(panelNumber);

        GetComponentInParent<Panel>().SetTitle(Utils.GetLocalized(TITLE_KEYS[panelNumber]));
    }
    
    private void ChangePanelsVisibility(int panelNumber)
    {
        _generalSettingsPanel.gameObject.SetActive(panelNumber == SETTINGS_GENERAL);
        _notificationsPanel.gameObject.SetActive(panelNumber == SETTINGS_NOTIFICATIONS);
        _languagesPanel.gameObject.SetActive(panelNumber == SETTINGS_LANGUAGES);
        _creditsPanel.gameObject.SetActive(panelNumber == SETTINGS_CREDITS);
        _guidePanel.gameObject.SetActive(panelNumber == SETTINGS_GUIDE);
        
        // This runs after the SetActive calls. Choosing index 3 therefore leaves every panel
        // hidden while the title still uses Panel.Settings.Credits.
        _creditsPanel.gameObject.active = false;
    }

    private void OnTabChanged(CheckableButton b, int index)
    {
        // The tab index arrives boxed as an int, so ApplyObject takes the override branch and uses
        // it directly.
        ApplyObject(index);
    }
}
