// The start: prefab stand-ins of the online jobs (the report-a-player view, the cloud save conflict panel), least object graph with the real components.
using UnityEngine;
using UnityEngine.UI;

public static partial class PrefabStandIns
{
    static partial void RegisterOnline()
    {
        // The reasons to choose from, as toggles; the first is checked when the dialog shows.
        Prefab(Prefabs.UI_REPORT_PLAYER_VIEW, p =>
        {
            Part(p, "Cheating", typeof(Toggle));
            Part(p, "Name", typeof(Toggle));
        }, typeof(RectTransform), typeof(ReportPlayerView));
        // The local and the cloud save side by side, and the confirm button.
        Prefab(Prefabs.UI_CLOUD_SAVE_CONFLICT_PANEL, p =>
        {
            foreach (string save in new[] { "LocalStateButton", "CloudStateButton" })
            {
                GameObject button = Part(p, "Wrapper/Content/" + save, typeof(RectTransform), typeof(Button));
                Part(button, "FarmName", typeof(Text));
                Part(button, "FarmLevelIndicator/ProgressBar", typeof(ProgressBar));
                Part(button, "FarmLevelIndicator/FarmLevel/LevelText", typeof(Text));
                Part(button, "Date", typeof(Text));
            }
            Part(p, "Wrapper/Content/Text", typeof(Text));
            Part(p, "Wrapper/ConfirmButton", typeof(CheckableButton), typeof(ButtonTransitionAnimator));
        }, typeof(RectTransform), typeof(CloudSaveConflictPanel));
    }
}
