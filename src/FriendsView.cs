/*
 * Shows the friends leaderboard. ApplyObject picks up the Facebook client, clears its attention
 * flag and sets the panel title before handing off to the base view. LoadScores asks Facebook for
 * friends who play the game and fetches their backend player records. It sorts them by score,
 * highest first, keeps one entry per Facebook id and numbers ranks from 1. When no friends play,
 * the list holds only the local player. Each experience pickup pushes the new total through
 * OnMyScoreUpdated.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class FriendsView : LeaderboardView
{
    private FacebookClient _facebook;

    private Button _inviteButton;
    private Text _infoLabel;

    protected override void Awake()
    {
        base.Awake();
        
        _inviteButton = transform.Find("Header/InviteButton").GetComponentInChildren<Button>();
        Utils.SetListener(_inviteButton.onClick, OnInviteClick);

        // play friends info text
        _infoLabel = transform.Find("Header/Text").GetComponent<Text>();
        _infoLabel.text = Utils.GetLocalized("Panel.Social.InviteFriends");

        _inviteButton.GetComponentInChildren<Text>().text = Utils.GetLocalized("UI.Invite");

        // This registration is paired with the Unregister in OnDestroy, so the handler stops when
        // the view is destroyed.
        Events.Register(OnExpCollected, GameEvent.Type.EXP_COLLECTED);
    }

    private void OnDestroy()
    {
        Events.Unregister(OnExpCollected, GameEvent.Type.EXP_COLLECTED);
    }

    private void OnExpCollected(GameEvent ev)
    {
        OnMyScoreUpdated(GameController.farmLevelController.totalExperience);
    }

    protected override int GetDataValidTime()
    {
        return 300;
    }

    private void OnInviteClick()
    {
        _facebook.InviteFriends();
    }

    protected override void ApplyObject(object obj)
    {
        // _facebook is assigned only here. LoadScores and OnInviteClick both dereference it, so
        // ApplyObject must run before either of them.
        _facebook = GameController.playerManager.facebook;
        _facebook.requiresAttention = false;
        GetComponentInParent<Panel>().SetTitle(Utils.GetLocalized("Panel.Social.Friends"));

        base.ApplyObject(obj);
    }

    protected override string GetRowPrefabName()
    {
        return Prefabs.UI_SCORE_ITEM;
    }

    protected override void LoadScores(System.Action<List<Score>> callback)
    {
        _facebook.GetPlayingFriends((List<FacebookUser> friends) =>
                {
            if (friends.Count > 0)
            {
                string[] ids = friends.Select(user => user.id).ToArray();
                Backend.instance.GetFacebookFriends(ids, (Player[] players) =>
                {
                    // Sorting happens before DistinctBy, so the entry kept for each facebookId is
                    // its highest-scored record.
                    System.Array.Sort(players, ScoreComparer);
                    
                    List<Score> scores = players.DistinctBy(p => p.facebookId).Select(CreateScore).ToList();
                    
                    // Ranks follow the sorted order, and ties still get distinct ranks. For
                    // example, scores 50, 50 and 20 get ranks 1, 2 and 3.
                    int rank = 1;
                    foreach (Score score in scores)
                    {
                        score.rank = rank++;
                    }
                    
                    callback(scores);
                });
            }
            else
            {
                // With no playing friends, the result is a one-row list for the local player, and
                // its rank field is left unset.
                callback(new List<Score>() { CreateScore(GameController.playerManager.player) });
            }
        });
    }

    private int ScoreComparer(Player p1, Player p2)
    {
        // The operands are swapped to sort in descending order. A score of 900 compares ahead of
        // 400.
        return p2.score.CompareTo(p1.score);
    }

    private Score CreateScore(Player player)
    {
        Score score = new Score();
        score.score = player.score;
        score.player = player;
        return score;
    }

    protected override void GetRank(System.Action<Score> callback)
    {
        callback(CreateScore(GameController.playerManager.player));
    }

    protected override bool IsMyScore(Score score)
    {
        // The local player is matched by Facebook id through NullEquals, not by player id.
        return Utils.NullEquals(score.player.facebookId, GameController.playerManager.player.facebookId);
    }
}
