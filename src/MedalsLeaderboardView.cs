/*
 * Medal leaderboard on the native service, where a single long score holds a level and gold,
 * silver and bronze medal counts that the event metrics object decodes. ApplyObject stores the
 * metrics first, calls OnAttentionPay on them and pushes their score as the local player's. Rows
 * show the three decoded counts, and GetRank swaps the local player's score for the metrics score.
 */
using VoxelBusters.NativePlugins;
using UnityEngine.UI;
using System;

public class MedalsLeaderboardView : GameCenterLeaderboardView {
    private GlobalEventMetrics _metrics;
    
	protected override void ApplyObject (object obj) {
        // Set before anything else because GetLevelFromScore, UpdateRow and GetRank all read
        // _metrics.
        _metrics = GlobalEventMetrics.instance;
        _metrics.OnAttentionPay();
        GetComponentInParent<Panel>().SetTitle(Utils.GetLocalized("Panel.Events.MedalsLeaderboard.Title"));
		base.ApplyObject(obj);
        OnMyScoreUpdated(_metrics.myScore);
	}

    protected override string GetLeaderboardId() {
        return GlobalEventMetrics.GetMedalLeaderboard();
    }
    protected override int GetLevelFromScore(long score) {
        return _metrics.DecodeLevel(score);
    }

    protected override string GetRowPrefabName() {
		return Prefabs.UI_MEDAL_SCORE_ITEM;
	}

	protected override void UpdateRow (ListItem item) {
		base.UpdateRow (item);
		Score score = item.tagObject as Score;
		int bronzeMedals = _metrics.DecodeBronzeMedals(score.score);
		int silverMedals = _metrics.DecodeSilverMedals(score.score);
		int goldMedals = _metrics.DecodeGoldMedals(score.score);
		// Gold goes in LEVEL_1 and bronze in LEVEL_3, the reverse of the decoding order above.
		item.GetCachedComponent<Text>(Names.LEVEL_1).text = goldMedals.ToString();
		item.GetCachedComponent<Text>(Names.LEVEL_2).text = silverMedals.ToString();
		item.GetCachedComponent<Text>(Names.LEVEL_3).text = bronzeMedals.ToString();
    }

	protected override void GetRank (Action<Score> callback) {
		base.GetRank (score => {
            // The leaderboard's stored value is replaced by the local metrics score before it
            // reaches the callback.
            score.score = _metrics.myScore;
            callback(score);
        });
	}
}
