/*
 * Most-liked-players leaderboard loaded from the backend, where the local player's row also works
 * as a claim button for new likes. While enabled it refreshes the list on the likes controller's
 * onLikeEvent. The local row shows the claimed count, not the backend total. When likes are
 * pending, the row hides rank, avatar and name, shows +N with a pulsing claim label, and a click
 * claims them. Claiming updates the controller, redraws the row, fires PLAYER_LIKE_CLAIMED, and
 * after the reward animation reports the new count as the player's score.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LikesLeaderboardView : LeaderboardView {
    protected override void OnEnable() {
        base.OnEnable();
        GameController.likesController.onLikeEvent += RefreshList;
    }

    protected override void OnDisable() {
        base.OnDisable();
        GameController.likesController.onLikeEvent -= RefreshList;
    }

	protected override void ApplyObject (object obj) {
        base.ApplyObject(obj);
		GetComponentInParent<Panel>().SetTitle(Utils.GetLocalized("Panel.Events.LikesLeaderboard.Title"));
	}

	protected override bool UpdateSelf() {
		return false;
	}

    protected override void LoadScores(Action<List<Score>> callback) {
		Backend.instance.GetMostLikedPlayers(players => {
			List<Score> temp = new List<Score>();
			for (int i = 0; i < players.Count; i++) {
				Score score = CreateScore(players[i], i + 1);
				temp.Add(score);
			}
			callback(temp);
		});
    }

	private Score CreateScore(Player player, int rank) {
		var score = new Score() {
			rank = rank,
			score = player.likes,
			player = player
		};
        if(IsMyScore(score)) {
            // This keeps pending likes out of the shown score until they are claimed: with 9
            // claimed and a controller total of 12, the row shows 9 and the claim shows +3.
            score.score = GameController.likesController.likeCount;
        }
		return score;
	}

	protected override bool IsMyScore(Score score) {
        var playerManager = GameController.playerManager;
		return playerManager.player.id == score.player.id;
	}

	protected override int GetDataValidTime() {
		return 60 * 10;
	}

	protected override void GetRank(Action<Score> callback) {
		Player myPlayer = GameController.playerManager.player;
		Score score = CreateScore(myPlayer, -1);
		callback(score);
	}

	protected override string GetRowPrefabName() {
		return Prefabs.UI_LIKE_SCORE_ITEM;
	}

    protected override void UpdateRow(ListItem item) {
        base.UpdateRow(item);
		var scoreIcon = item.GetCachedComponent<Image>("ScoreIcon");
        scoreIcon.gameObject.SetActive(true);
        var score = item.tagObject as Score;

        LikesController likesController = GameController.likesController;

        bool me = IsMyScore(score);
        bool showLikesToClaim = me && likesController.hasLikesToClaim;
        // These are set in both directions because UpdateRow runs again after a claim, when the
        // row must return to its normal look.
        item.GetCachedComponent<Transform>("Rank").gameObject.SetActive(!showLikesToClaim);
        item.GetCachedComponent<Transform>("Avatar").gameObject.SetActive(!showLikesToClaim);
        item.GetCachedComponent<Text>("Name").gameObject.SetActive(!showLikesToClaim);

        item.GetCachedComponent<Transform>("ScoreClaim").gameObject.SetActive(showLikesToClaim);
        if(showLikesToClaim) {
            item.GetCachedComponent<Text>("Score").text = string.Format("+{0}", likesController.likesToClaim);
            item.GetCachedComponent<Text>("ScoreClaim/Label").text = Utils.GetLocalized(
                "UI.FarmLikes.New", likesController.likesToClaim);
        }

        // Other players' rows stay clickable; the local row is clickable only while it has likes
        // to claim.
        item.GetComponent<Selectable>().interactable = !me || showLikesToClaim;
        item.GetComponent<ButtonTransitionAnimator>().SetPulseEnabled(showLikesToClaim);
    }

    public override void OnItemClick (ListItem item) {
        var score = item.tagObject as Score;
        bool me = IsMyScore(score);
        if(me && GameController.likesController.hasLikesToClaim) {
            ClaimLikes(item);
        } else {
            base.OnItemClick(item);
        }
    }

    private void ClaimLikes(ListItem item) {
        LikesController controller = GameController.likesController;
        Indicator indicator = item.GetComponent<Indicator>();
		var scoreIcon = item.GetCachedComponent<Image>("ScoreIcon");
        // Read before OnLikesClaimed, which brings likesToClaim down to zero.
        int count = controller.likesToClaim;
        ProductCount product = new ProductCount(new GenericHUDItem(indicator.animationTarget, scoreIcon.sprite), count);
        product.CollectAndAnimate();
        indicator.onAnimationEnd += OnIndicatorAnimationEnd;
        SoundManager.instance.Play("claimReward");
        // Must run before UpdateRow so the row is redrawn without the claim state.
        controller.OnLikesClaimed();
        UpdateRow(item);
        Events.Trigger(GameEvent.Type.PLAYER_LIKE_CLAIMED, count);
    }

    private void OnIndicatorAnimationEnd(Indicator indicator) {
        // Unsubscribes so each claim's animation end is handled only once.
        indicator.onAnimationEnd -= OnIndicatorAnimationEnd;
        // The score is only pushed if the view is still showing, after a 0.05 delay.
        if(IsShowing()) {
            Invoke(() => {
                OnMyScoreUpdated(GameController.likesController.likeCount);
            }, 0.05f);
        }
    }
}
