/*
 * Lists in-game friends and friend requests, titling the panel with the accepted count against the
 * friend limit. An entry is marked as no longer recent when its row is reused for a different
 * object, and for every row still on screen when the view is disabled. The parent panel's badges
 * are refreshed only when that marking reports a change.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class IngameFriendsView : RelationshipsView
{
    protected override void LoadData(System.Action<List<PlayerRelationship>> callback)
    {
        _socialManager.GetInGameFriends(callback, true);
    }

    protected override void ApplyObject(object obj)
    {
        base.ApplyObject(obj);

        GetComponentInParent<Panel>().SetTitle(
            string.Format(Utils.GetLocalized("Panel.Social.InvitedFriends"), _socialManager.friendsAcceptedCount, _socialManager.friendsLimit));

        _emptyView.GetComponentInChildren<Text>(true).text = Utils.GetLocalized("Panel.Social.FriendListEmpty");
    }

    protected override void UpdateRow(ListItem row)
    {
        base.UpdateRow(row);

        var relationship = row.tagObject as PlayerRelationship;
        // A relationship whose id is 0 gets no delete button; every other row keeps it.
        bool showDelete = relationship.id != 0;
        row.GetCachedComponent<Button>("DeleteButton").gameObject.SetActive(showDelete);
    }

    protected override void OnBeforePopulate(ListItem item, object forObject)
    {
        base.OnBeforePopulate(item, forObject);

        PlayerRelationship pr = (PlayerRelationship)item.tagObject;
        // Runs before a recycled row is filled. If the row still held a different relationship,
        // that earlier one counts as seen and is marked. Filling the row again with the same
        // object marks nothing.
        if (pr != null && (object)pr != forObject)
        {
            MarkNotified(pr);
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        // Every row left in the container when the view closes is marked as seen as well.
        foreach (Transform child in listContainer)
        {
            var listItem = child.GetComponentInChildren<ListItem>(true);

            var relationship = (PlayerRelationship)listItem.tagObject;
            if (relationship != null)
            {
                MarkNotified(relationship);
            }
        }
    }

    private void MarkNotified(PlayerRelationship pr)
    {
        // Badges are updated only when MarkNotRecent returns true and the view sits inside a
        // ManageSocialPanel.
        if (GameController.socialListsManager.MarkNotRecent(pr) && GetComponentInParent<ManageSocialPanel>() != null)
            GetComponentInParent<ManageSocialPanel>().UpdateBadges();
    }
}
