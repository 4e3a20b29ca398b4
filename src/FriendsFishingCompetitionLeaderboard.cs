/*
 * Fishing leaderboard limited to the player's friends. It keeps the global row rendering but loads
 * scores only for the friend IDs from the social list, with its own title.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class FriendsFishingCompetitionLeaderboard : FishingCompetitionLeaderboard {

    public FriendsFishingCompetitionLeaderboard() { }

    protected override void ApplyObject(object obj) {
        base.ApplyObject(obj);
        transform.GetComponentInParent<Panel>().SetTitle(Utils.GetLocalized("Panel.Events.FriendsLeaderboard"));
    }

    protected override void LoadScores(System.Action<List<Score>> callback) {
        SocialListManager listManager = GameController.socialListsManager;
        listManager.GetLeaderboardFriends(friends => {
            // With no friends, an empty list is returned at once and the backend is not called.
            if(friends.Count == 0) {
                callback(new List<Score>());
            } else {
                // Each friend entry points to a related player, and that player's id is what the
                // backend looks up.
                var ids = friends.Select(pr => pr.relatedPlayer.id).ToArray();
                Backend.instance.GetFriendsScores(fishingEvent.leaderBoard, ids, null, null, callback);
            }
        });
    }
}
