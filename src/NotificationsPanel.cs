/*
 * Builds one toggle for each value of Notifications.NOTIF_TYPE. Each toggle shows its localized
 * name and the current on/off state from GameController.notifications, and every change is written
 * back through ChangeNotifSettings. The list follows the enum, so adding a value adds a toggle and
 * needs a matching localization key.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class NotificationsPanel : View
{
    private Transform _content;

    private Text _notificationsLabel;
    
    private void Awake()
    {
        _content = transform.Find("ListView/Viewport/Content/Notifications").transform;
        _notificationsLabel = transform.Find("ListView/Viewport/Content/LabelBG/NotificationsLabel").GetComponent<Text>();

        _notificationsLabel.text = LanguageManager.Instance.GetTextValue("Panel.Settings.Notifications");

        var pc = new PrefabInstanceCreator(_content, Prefabs.UI_TOGGLE, reuseCreatedRecords: true);

        var i = 0;
        // Enum.GetValues returns the values in order of their underlying numbers, which fixes the
        // toggles' order and their instance indices.
        foreach (Notifications.NOTIF_TYPE notificationType in System.Enum.GetValues(typeof(Notifications.NOTIF_TYPE)))
        {
            
            pc.GetInstance(i++, delegate(Transform o) {
              
                var notificationToggle = o.GetComponent<Toggle>();
                // isOn is set before the listener is attached, so this initial assignment does not
                // call ChangeNotifSettings.
                notificationToggle.isOn = GameController.notifications.GetNotificationsActive(notificationType);

                // The key is built from the enum name, so a value named X gives
                // "Notifications.X.name". The format string has no placeholders, so string.Format
                // returns the concatenation unchanged.
                var localizationKey = string.Format("Notifications." + notificationType + ".name");
                notificationToggle.GetComponentInChildren<Text>().text = LanguageManager.Instance.GetTextValue(localizationKey);
                
                // notificationType is the foreach variable, so each toggle's handler keeps its own
                // type.
                notificationToggle.onValueChanged.AddListener(value => ChangeNotifSettings(notificationType, value));
                
            });
            
        }
        
        pc.RemoveUnused();
    }

    protected override void ApplyObject(object obj)
    {
    }
    
    private void ChangeNotifSettings(Notifications.NOTIF_TYPE notifType, bool value)
    {
        GameController.notifications.SetNotificationsActive(notifType, value);
    }
}
