/*
 * Searches for one player by tag and lists the result, and also lets the player share or copy
 * their own tag. A search first clears the previous result. For a tag of exactly TAG_LENGTH
 * characters it asks the social list manager for the player, and hands the list of zero or one
 * players to the recycler list through OnDataAvailable. Rows show avatar, level and name, with the
 * delete, accept and clock elements hidden. A row tap visits that player's farm only when the
 * confirmer accepts the click.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using VoxelBusters.NativePlugins;
using Debug = UnityEngine.Debug;
using UnityEngine.Events;

public class InvitesView : RecyclerListView
{
    private SocialListManager _socialManager;

    private Button _searchButton;
    private Text _searchButtonLabel;
    private Text _yourTagText;
    private Text _totalFriendsCountText;
    private InputField _tagInputField;
    private Button _shareTagButton;
    private Button _copyTagButton;

    /// <summary>
    /// Holds at most one player, from the latest search. It is cleared on each submit and when the
    /// view is disabled, so reopening the view starts with an empty list.
    /// </summary>
    private List<Player> _resultList = new List<Player>();

    /// <summary>
    /// Input of any other length is rejected locally with a toast and no request. For example, a
    /// 21-character entry never reaches FindPlayerByTag.
    /// </summary>
    private const int TAG_LENGTH = 22;

    private DoubleClickConfirm _clickConfirm;

    protected override void Awake()
    {
        base.Awake();

        _searchButton = transform.Find("Header/SearchButton").GetComponent<Button>();
        _searchButton.onClick.SetListener(OnSubmit);
        _searchButtonLabel = _searchButton.GetComponentInChildren<Text>();
        _searchButtonLabel.text = Utils.GetLocalized("UI.Search");
        _tagInputField = transform.Find("Header/Search/Tag").GetComponent<InputField>();

        _yourTagText = transform.Find("Header/PlayersTag").GetComponent<Text>();

        _shareTagButton = transform.Find("Header/ShareTag").GetComponent<Button>();
        _copyTagButton = transform.Find("Header/CopyTag").GetComponent<Button>();
        _shareTagButton.onClick.SetListener(OnShareTag);
        _copyTagButton.onClick.SetListener(OnCopyTag);
        // One confirmer instance serves every row. Its OnClick result for the tapped player
        // decides whether OnItemClick goes ahead.
        _clickConfirm = new DoubleClickConfirm(Utils.GetLocalized("UI.TapAgainToVisit"));
    }

    protected override void OnEnable()
    {
        _socialManager = GameController.socialListsManager;
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        _resultList.Clear();
    }

    protected override void ApplyObject(object obj)
    {
        base.ApplyObject(obj);

        _yourTagText.text = string.Format(Utils.GetLocalized("Panel.Social.YourTag"), GameController.playerManager.playerTag);

        GetComponentInParent<Panel>().SetTitle(Utils.GetLocalized("Panel.Social.SearchForPlayers"));
        _tagInputField.text = Utils.GetLocalized("Panel.Social.EnterTag");
    }

    private void OnSubmit()
    {
        _resultList.Clear();
        // Length is the only local check; the characters themselves are not validated here.
        if (_tagInputField.text.Length == TAG_LENGTH)
        {
            // Loading is turned on before the request starts, so an immediate callback ends it.
            OnLoading(true);
            GameController.socialListsManager.FindPlayerByTag(_tagInputField.text, delegate(Player player)
            {
                if (player != null)
                {
                    _resultList.Add(player);
                }
                // Called whether or not a player was found. A null result leaves _resultList
                // empty, so the list shows no rows.
                OnDataAvailable();
            });
        }
        else
        {
            UIController.ShowToastMessage(Utils.GetLocalized("Panel.Social.WrongTag"));
            // By this point the results are already cleared, so the refreshed panel shows no stale
            // match.
            Panel.current.Refresh();
        }
    }

    private void OnShareTag()
    {
        string text = Utils.GetLocalized("Panel.Social.ShareMyTag", GameController.playerManager.playerTag);
        Utils.ShareTextMessageUsingShareSheet(text, FinishedSharing, null);
    }

    private void OnCopyTag()
    {
        UniClipboard.SetText(GameController.playerManager.playerTag);
    }

    private void FinishedSharing(eShareResult _result)
    {
        if (Utils.DEBUG_MODE)
        {
            Debug.Log("Finished sharing");
            Debug.Log("Share Result = " + _result);
        }
    }

    protected override IEnumerable GetList(object obj)
    {
        // Ignores obj; the rows always come from the last search.
        return _resultList;
    }

    protected override string GetRowPrefabName()
    {
        return Prefabs.UI_MANAGE_SOCIAL_FRIEND_ITEM;
    }

    protected override void OnCreateRow(ListItem row, object forObject)
    {
        var player = (Player)forObject;
        GameController.playerManager.DisplayPicture(player, row.GetCachedComponent<Image>("Avatar/Image"));
        row.GetCachedComponent<Text>("Avatar/FarmLevel/LevelText").text = player.level.ToString();

        row.GetCachedComponent<Text>("Name").text = player.name;
        row.GetCachedComponent<Button>("DeleteButton").gameObject.SetActive(false);
        row.GetCachedComponent<Button>("AcceptButton").gameObject.SetActive(false);
        row.GetCachedComponent<Image>("Avatar/Clock").gameObject.SetActive(false);
    }

    protected override void UpdateRow(ListItem item)
    {
        // Updating simply reruns creation, because OnCreateRow sets every displayed field from the
        // row's tagged player.
        OnCreateRow(item, item.tagObject);
    }

    public override void OnItemClick(ListItem item)
    {
        var player = item.tagObject as Player;

        // When the confirmer accepts, the panel is dismissed first and then the selected player's
        // farm is loaded.
        if (_clickConfirm.OnClick(player))
        {
            Panel.current.Dismiss();
            GameController.instance.LoadOtherFarm(player);
        }
    }
}
