/*
 * Lists the players the current player follows, fetched through the shared social list manager.
 * The panel title shows the followed count against the follow limit, and the empty view gets its
 * own message.
 */
using System.Collections.Generic;
using UnityEngine.UI;

public class FollowingView : RelationshipsView
{
    protected override void LoadData(System.Action<List<PlayerRelationship>> callback)
    {
        _socialManager.GetFollowing(callback);
    }

    protected override void ApplyObject(object obj)
    {
        base.ApplyObject(obj);

        GetComponentInParent<Panel>().SetTitle(
            string.Format(Utils.GetLocalized("Panel.Social.FollowedPlayers"), _socialManager.followingCount, _socialManager.followingLimit));

        _emptyView.GetComponentInChildren<Text>(true).text = Utils.GetLocalized("Panel.Social.FollowingListEmpty");
    }
}
