/*
 * Shows follow and friend-invite actions for the Player passed as the view argument. ApplyObject
 * builds the whole state from the social list manager: count labels, which buttons are
 * interactable, check states and captions. Any relationship-changed event calls Recreate. The
 * handler is attached on enable and detached on disable, so a hidden view does not react. A click
 * sends the request and locks that button with a wait caption. The button gets a new state only
 * when ApplyObject runs again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// arg = Player instance
/// </summary>
public class InvitePlayerView : View
{
    private Dialog _dialog;
    private CheckableButton _followButton;
    private CheckableButton _friendButton;
    private Text _followLabel;
    private Text _friendsLabel;
    private Player _player;
    private SocialListManager _socialManager;

    protected virtual void Awake()
    {
        _followLabel = transform.Find("FollowLabel").GetComponent<Text>();
        _friendsLabel = transform.Find("FriendLabel").GetComponent<Text>();
        _followButton = transform.Find("FollowButton").GetComponent<CheckableButton>();
        _friendButton = transform.Find("FriendButton").GetComponent<CheckableButton>();
        _followButton.onClick.AddListener(FollowPlayer);
        _friendButton.onClick.AddListener(InviteFriend);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Paired with the removal in OnDisable, so the handler is attached only while the view is
        // enabled.
        GameController.socialListsManager.onRelationshipChanged += OnRelationshipChanged;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        GameController.socialListsManager.onRelationshipChanged -= OnRelationshipChanged;
    }

    protected override void ApplyObject(object obj)
    {
        _player = obj as Player;
        _dialog = GetComponentInParent<Dialog>();

        _dialog.SetTitle(Utils.GetLocalized("UI.Invite"));

        _socialManager = GameController.socialListsManager;
        _followLabel.text = string.Format(Utils.GetLocalized("Panel.Social.FollowedPlayers"), _socialManager.followingCount, _socialManager.followingLimit);
        // Shows the invites remaining. For example, a limit of 20 with 18 friends displays 2.
        _friendsLabel.text = string.Format(Utils.GetLocalized("Panel.Social.FriendsInvitesLeft"), _socialManager.friendsLimit - _socialManager.friendsCount);

        // A fake friend gets both buttons disabled, whatever the manager would allow.
        var isFake = GameController.playerManager.IsFakeFriend(_player);
        _followButton.interactable = _socialManager.CanFollow(_player) && !isFake;
        _friendButton.interactable = _socialManager.CanSendFriendRequest(_player) && !isFake;

        bool isFollowing = _socialManager.IsFollowing(_player);
        _followButton.GetComponentInChildren<Text>().text = !isFollowing ? Utils.GetLocalized("UI.Follow") : Utils.GetLocalized("Panel.Social.Followed");
        _followButton.isChecked = isFollowing;

        // The caption chain below picks from the returned relationship: none gives Invite,
        // accepted gives Friends, sent gives Invitation Sent, and anything else gives Invitation
        // Received.
        var friend = _socialManager.GetRelationship(_player, 1);

        string text;
        if (friend == null)
            text = Utils.GetLocalized("UI.Invite");
        else if (friend.IsAccepted())
            text = Utils.GetLocalized("Panel.Social.Friends");
        else if (friend.IsSent())
            text = Utils.GetLocalized("Panel.Social.InvitationSent");
        else
            text = Utils.GetLocalized("Panel.Social.InvitationReceived");

        _friendButton.GetComponentInChildren<Text>().text = text;
        // Checked only for an accepted friendship. Pending requests in either direction stay
        // unchecked.
        _friendButton.isChecked = (friend != null && friend.IsAccepted());
    }

    private void FollowPlayer()
    {
        // The rule is checked again at click time. If following is no longer allowed, the click
        // does nothing and shows no message, unlike InviteFriend.
        if (_socialManager.CanFollow(_player))
        {
            _socialManager.Follow(_player);
            LockButtonForAsyncOperation(_followButton);
        }
    }

    private void InviteFriend()
    {
        if (_socialManager.CanSendFriendRequest(_player))
        {
            // On failure the view is rebuilt through Recreate and a toast is shown. On success
            // nothing happens here, so the locked button stays until a relationship-changed event
            // triggers Recreate.
            _socialManager.SendFriendRequest(_player, delegate(bool success)
                {
                    if (!success)
                    {
                        Recreate();
                        UIController.ShowToastMessage(Utils.GetLocalized("Panel.Social.CannotInviteFriend"));
                    }
                });
            LockButtonForAsyncOperation(_friendButton);
        }
        else
        {
            UIController.ShowToastMessage(Utils.GetLocalized("Panel.Social.CannotInviteFriend"));
        }
    }

    private void LockButtonForAsyncOperation(Button button)
    {
        // Turning off interactability blocks repeat clicks while the request runs. Nothing in this
        // class turns it back on except ApplyObject.
        button.interactable = false;
        button.GetComponentInChildren<Text>().text = Utils.GetLocalized("UI.PleaseWait") + "...";
    }

    private void OnRelationshipChanged(PlayerRelationship relationship)
    {
        Recreate();
    }
}
