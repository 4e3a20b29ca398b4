/*
 * Fills the guide tab of the settings screen. On Awake it looks up a fixed set of labels and
 * eleven buttons by child name under the list content, sets their texts from localization keys,
 * and gives each button one click action. Two buttons open external guide pages. The other nine
 * ask the UIController singleton to show a hint panel, passing the enclosing Panel and true. All
 * lookups happen once, so every named child must already exist when Awake runs.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class GuidePanel : MonoBehaviour
{
    private Transform _content;
    
    private Text _levelWinnerText;
    private Text _helpText;

    private Button _beginnerGuideButton;
    private Button _advancedGuideButton;
    
    private Button _tractorButton;
    private Button _fishingButton;
    private Button _trainButton;
    private Button _loveButton;
    private Button _visitorsButton;
    private Button _buildingsButton;
    private Button _gadgetsButton;
    private Button _wellButton;
    private Button _toolsButton;

    public void Awake()
    {
        // Every later Find is relative to this content node, so renaming or moving any named child
        // in the hierarchy breaks the lookup that reads it.
        _content = transform.Find("ListView/Viewport/Content");

        _levelWinnerText = _content.Find("LevelWinnerGuideLabel").GetComponent<Text>();
        _helpText = _content.Find("HelpLabel").GetComponent<Text>();
        
        _beginnerGuideButton = _content.Find("BeginnerGuideButton").GetComponent<Button>();
        _advancedGuideButton = _content.Find("AdvancedGuideButton").GetComponent<Button>();
        
        _tractorButton = _content.Find("TractorButton").GetComponent<Button>();
        _fishingButton = _content.Find("FishingButton").GetComponent<Button>();
        _trainButton = _content.Find("TrainButton").GetComponent<Button>();
        _loveButton = _content.Find("LoveButton").GetComponent<Button>();
        _visitorsButton = _content.Find("VisitorsButton").GetComponent<Button>();
        _buildingsButton = _content.Find("BuildingsButton").GetComponent<Button>();
        _gadgetsButton = _content.Find("GadgetsButton").GetComponent<Button>();
        _wellButton = _content.Find("WellButton").GetComponent<Button>();
        _toolsButton = _content.Find("ToolsButton").GetComponent<Button>();

        _levelWinnerText.text = Utils.GetLocalized("Panel.Help.Guide");
        _helpText.text = Utils.GetLocalized("Panel.Help.Help");
        
        // Only these two lookups pass true, which lets GetComponentInChildren also search inactive
        // objects. These are the buttons SettingsView deactivates, so their labels can still be
        // set if that has already happened.
        _beginnerGuideButton.GetComponentInChildren<Text>(true).text = Utils.GetLocalized("Panel.Help.BeginnerGuide");
        _advancedGuideButton.GetComponentInChildren<Text>(true).text = Utils.GetLocalized("Panel.Help.AdvancedGuide");
        
        // These use the default search, which skips inactive objects, so these buttons and their
        // Text children need to be active at this point.
        _tractorButton.GetComponentInChildren<Text>().text = Utils.GetLocalized("Building.Tractor");
        _fishingButton.GetComponentInChildren<Text>().text = Utils.GetLocalized("Building.Boat");
        _trainButton.GetComponentInChildren<Text>().text = Utils.GetLocalized("Building.TrainStation");
        _loveButton.GetComponentInChildren<Text>().text = Utils.GetLocalized("HintsPanel.LoveInfo.Title");
        _visitorsButton.GetComponentInChildren<Text>().text = Utils.GetLocalized("HintsPanel.RelationshipBonusInfo.Title");
        _buildingsButton.GetComponentInChildren<Text>().text = Utils.GetLocalized("HintsPanel.BuildingsInfo.Title");
        _gadgetsButton.GetComponentInChildren<Text>().text = Utils.GetLocalized("HintsPanel.AnimalGadgetsInfo.Title");
        _wellButton.GetComponentInChildren<Text>().text = Utils.GetLocalized("HintsPanel.WellInfo.Title");
        _toolsButton.GetComponentInChildren<Text>().text = Utils.GetLocalized("HintsPanel.ToolsInfo.Title");
        
        // The guide addresses are fixed in code here, unlike MoreSettingsPanel, which reads its
        // URLs from game params.
        _beginnerGuideButton.onClick.SetListener(() => AppHelper.OpenURL("http://www.levelwinner.com/blocky-farm-beginners-guide-tips-cheats-tricks/"));
        _advancedGuideButton.onClick.SetListener(() => AppHelper.OpenURL("http://www.levelwinner.com/blocky-farm-tips-tricks-strategies-level-5-15/"));
        
        // GetComponentInParent runs at click time rather than in Awake, and it checks this object
        // before its ancestors. The Panel passed is therefore whichever one encloses the guide
        // when the button is pressed.
        _tractorButton.onClick.SetListener(() => UIController.instance.ShowTractorHintPanel(GetComponentInParent<Panel>(), true));
        _fishingButton.onClick.SetListener(() => UIController.instance.ShowFishingHintPanel(GetComponentInParent<Panel>(), true));
        _trainButton.onClick.SetListener(() => UIController.instance.ShowTrainStationHintPanel(GetComponentInParent<Panel>(), true));
        _loveButton.onClick.SetListener(() => UIController.instance.ShowLoveHintPanel(GetComponentInParent<Panel>(), true));
        _visitorsButton.onClick.SetListener(() => UIController.instance.ShowRelationshipBonusHintPanel(GetComponentInParent<Panel>(), true));
        _buildingsButton.onClick.SetListener(() => UIController.instance.ShowBuildingsHintPanel(GetComponentInParent<Panel>(), true));
        _gadgetsButton.onClick.SetListener(() => UIController.instance.ShowAnimalGadgetsHintPanel(GetComponentInParent<Panel>(), true));
        _wellButton.onClick.SetListener(() => UIController.instance.ShowWellHintPanel(GetComponentInParent<Panel>(), true));
        _toolsButton.onClick.SetListener(() => UIController.instance.ShowToolsHintPanel(GetComponentInParent<Panel>(), true));
    }
}
