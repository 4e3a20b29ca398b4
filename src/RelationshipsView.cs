/*
 * Base class for lists of player relationships. A subclass supplies only LoadData, and
 * RequestDataLoad stores its result and calls OnDataAvailable. UpdateRow fills each row from its
 * tagged relationship: avatar, level, name, delete and accept buttons, a clock for unaccepted
 * entries, and a background tint by request direction. While the view is enabled, every
 * relationship change reported by the social list manager calls Recreate. Row taps, accepts and
 * deletes each act only when a confirmer's OnClick returns true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

public abstract class RelationshipsView : RecyclerListView
{

    private Panel _parent;
    private List<PlayerRelationship> _data;

    protected SocialListManager _socialManager;

    /// <summary>
    /// Visiting and the accept or delete actions use separate confirmer instances.
    /// </summary>
    private DoubleClickConfirm _clickConfirmVisit;
    private DoubleClickConfirm _clickConfirmAction;

    /// <summary>
    /// Implementations must call the callback with the list. Whatever they pass becomes the GetList
    /// source unchanged.
    /// </summary>
    protected abstract void LoadData(System.Action<List<PlayerRelationship>> callback);

    protected override void Awake()
    {
        base.Awake();
        _parent = GetComponentInParent<Panel>();
        _clickConfirmVisit = new DoubleClickConfirm(Utils.GetLocalized("UI.TapAgainToVisit"));
        _clickConfirmAction = new DoubleClickConfirm(Utils.GetLocalized("UI.TapAgainToConfirm"));
    }

    protected override void OnEnable()
    {
        _socialManager = GameController.socialListsManager;
        // Subscribed before base.OnEnable and removed in OnDisable, so only changes that arrive
        // while the view is enabled call Recreate.
        _socialManager.onRelationshipChanged += OnRelationshipChanged;
        base.OnEnable();
    }

    protected override void ApplyObject(object obj)
    {
        base.ApplyObject(obj);
        //update the badges in the Friends panel buttons
        ManageSocialPanel panel = GetComponentInParent<ManageSocialPanel>();
        if (panel)
        {
            panel.UpdateBadges();
        }
    }

    protected override void OnDisable()
    {
        _socialManager.onRelationshipChanged -= OnRelationshipChanged;
        base.OnDisable();
    }

    protected override bool UpdateSelf()
    {
        //actions will update the view
        return false;
    }

    private void OnRelationshipChanged(PlayerRelationship relationship)
    {
        Recreate();
    }

    #region ListViewBase inherited methods

    protected override IEnumerable GetList(object obj)
    {
        return _data;
    }

    protected override void RequestDataLoad()
    {
        LoadData(delegate(List<PlayerRelationship> result)
            {
                _data = result;
                OnDataAvailable();
            });
    }

    protected override string GetRowPrefabName()
    {
        return Prefabs.UI_MANAGE_SOCIAL_FRIEND_ITEM;
    }

    protected override void OnCreateRow(ListItem row, object forObject)
    {
        UpdateRow(row);
    }

    protected override void UpdateRow(ListItem row)
    {
        var relationship = row.tagObject as PlayerRelationship;

        var image = row.GetCachedComponent<Image>("Avatar/Image");
        if (image != null)
        {
            GameController.playerManager.DisplayPicture(relationship.relatedPlayer, image);
        }
        row.GetCachedComponent<Text>("Avatar/FarmLevel/LevelText").text = relationship.relatedPlayer.level.ToString();
        row.GetCachedComponent<Text>("Name").text = relationship.relatedPlayer.name;

        //delete button
        var delButton = row.GetCachedComponent<Button>("DeleteButton");
        // The listener is set again on every update of this recycled row, so a press acts on the
        // relationship tagged on the row now.
        delButton.onClick.SetListener(delegate()
            {
                RemoveRelationship(relationship);
            });
        // Disabled while the manager reports an operation pending for this relationship, so the
        // same entry cannot be accepted or deleted twice while a request is running.
        delButton.interactable = !_socialManager.IsOperationPending(relationship);
        delButton.GetComponent<ButtonTransitionAnimator>().bubblePointerEvents = false;

        //accept button
        var acceptButton = row.GetCachedComponent<Button>("AcceptButton");
        // Accept shows only when IsMutual is true and status equals 2; any other status hides it.
        bool showAccept = relationship.IsMutual() && relationship.status == 2;
        acceptButton.gameObject.SetActive(showAccept);
        acceptButton.onClick.SetListener(delegate()
            {
                AcceptRelationship(relationship);
            });
        acceptButton.interactable = !_socialManager.IsOperationPending(relationship);
        acceptButton.GetComponent<ButtonTransitionAnimator>().bubblePointerEvents = false;

        //show clock if not accepted
        var avatarBorder = row.GetCachedComponent<Image>("Avatar/Clock");
        avatarBorder.gameObject.SetActive(!relationship.IsAccepted());

        //tint the row by request direction
        var button = row.GetComponent<Button>();
        var colors = button.colors;
        // Received takes precedence over sent. When neither applies, the normal colour is set to
        // the highlighted colour, so no direction tint shows.
        if (relationship.IsReceived())
        {
            colors.normalColor = Colors.MESAGE_RECEIVED;
        }
        else if (relationship.IsSent())
        {
            colors.normalColor = Colors.MESAGE_SENT;
        }
        else
        {
            colors.normalColor = colors.highlightedColor;
        }
        button.colors = colors;
    }

    private void AcceptRelationship(PlayerRelationship relationship)
    {
        if (_clickConfirmAction.OnClick(relationship))
        {
            _socialManager.AcceptFriendRequest(relationship);
            // RefreshList follows the request at once, so the row is redrawn with the manager's
            // current pending state.
            RefreshList();
        }
    }

    private void RemoveRelationship(PlayerRelationship relationship)
    {
        if (_clickConfirmAction.OnClick(relationship))
        {
            _socialManager.RemoveRelationship(relationship);
            // Same confirmation and refresh order as accepting, using the same action confirmer.
            RefreshList();
        }
    }

    public override void OnItemClick(ListItem item)
    {
        var relationship = item.tagObject as PlayerRelationship;
        // The confirmer is given the related player rather than the relationship, so confirmation
        // depends on the player that was tapped.
        if (_clickConfirmVisit.OnClick(relationship.relatedPlayer))
        {
            Panel.current.Dismiss();
            GameController.instance.LoadOtherFarm(relationship.relatedPlayer);
        }
    }
    #endregion
}
