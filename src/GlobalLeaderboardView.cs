/*
 * Experience leaderboard on the native service: scores are total experience, which the farm level
 * controller turns into levels. Every EXP_COLLECTED event pushes the current total to the base
 * view as the local player's score. The registration made in Awake is removed in OnDestroy.
 */
using VoxelBusters.NativePlugins;

public class GlobalLeaderboardView : GameCenterLeaderboardView {
    protected override void Awake() {
        base.Awake();
        Events.Register(OnExpCollected, new[] { GameEvent.Type.EXP_COLLECTED });
    }
    private void OnDestroy() {
        Events.Unregister(OnExpCollected, new[] { GameEvent.Type.EXP_COLLECTED });
    }
    private void OnExpCollected(GameEvent ev) {
        OnMyScoreUpdated(GameController.farmLevelController.totalExperience);
    }
    protected override void ApplyObject (object obj) {
     	base.ApplyObject(obj);
		GetComponentInParent<Panel>().SetTitle(Utils.GetLocalized("Panel.Events.GlobalLeaderboard.Title"));
	}
    protected override string GetLeaderboardId() {
        return PlayerManager.GetGlobalLeaderboard();
    }
    protected override int GetLevelFromScore(long score) {
        // The long score is cast to int first, so values above the int range wrap before
        // conversion.
        return GameController.farmLevelController.ExperienceToLevel((int)score);
    }
}
