/*
 * Abstract recycler list of player scores; subclasses supply the score list, the player's own rank
 * entry and a test for the player's own entry. RequestDataLoad chains two cached loaders, adds the
 * player's score when it is missing, renumbers ranks, shows the list and then scrolls to the
 * player's row. Tapping another player's row, once confirmed, closes the panel and opens that
 * player's farm.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Leaderboard view.
/// </summary>
public abstract class LeaderboardView : RecyclerListView 
{
	private AsyncDataLoader <List<Score>> _loader;
	private AsyncDataLoader <Score> _rankLoader;
	private Score _myScore;
	private DoubleClickConfirm _clickConfirm;

	protected abstract void LoadScores (Action<List<Score>> callback);
	protected abstract void GetRank (Action<Score> callback);
	protected abstract bool IsMyScore (Score score);

	private List<Score> _scores = new List<Score>();

	/// <summary>Awake this instance.</summary>
	protected override void Awake ()
	{
		base.Awake();
		_loader = 
			new AsyncDataLoader<List<Score>>(
				(Action<List<Score>> callback) => LoadScores(callback), 
				GetDataValidTime ()
			);
		_rankLoader = 
			new AsyncDataLoader<Score>(
				(Action<Score> callback) => GetRank(callback),
				GetDataValidTime ()
			);
		_clickConfirm = new DoubleClickConfirm(Utils.GetLocalized("UI.TapAgainToVisit"));
	}

	/// <summary>Gets the data valid time.</summary>
	/// <returns>The data valid time.</returns>
	protected virtual int GetDataValidTime()
	{
		// Both loaders receive this value, 120, as their data validity window; subclasses can
		// override it.
		return 2 * 60;
	}

	protected int GetLeaderboardLimit()
	{
		return Params.GetGeneralGameParam<int>("LEADERBOARD_COMPETITION_LIMIT");
	}

	/// <summary>Requests the data load.</summary>
	protected override void RequestDataLoad()
	{
		_loader.GetData((List<Score> scores) => 
		{
			_rankLoader.GetData((Score myScore) => 
			{
				// If the player's own entry is not among the loaded scores, the separately loaded
				// rank entry is appended, so the player still appears in the list.
				_myScore = scores.Find(IsMyScore);
				if (_myScore == null)
				{
					scores.Add(myScore);
					_myScore = myScore;
				}

				SortScores(scores);

				_scores = scores;
				OnDataAvailable();

				if (IsShowing())
				{
					// Scrolling is deferred to the next frame, after OnDataAvailable has updated
					// the list.
					RunNextFrame(ScrollToMyScore);
				}
			});
		});
	}

	/// <summary>Scrolls to my score.</summary>
	private void ScrollToMyScore()
	{
		var index = Utils.IndexOf<object>((layout.adapter as ListAdapter<object>).items, (object item) => IsMyScore(item as Score));
		// A negative index from IndexOf is clamped to 0, the top of the list.
		layout.ScrollToPosition(Mathf.Max(0, index), true);
	}
 
	/// <summary>Raises the score changed event.</summary>
	/// <param name="newScore">New score.</param>
	protected void OnMyScoreUpdated(long newScore)
	{
		// _myScore is one of the list's own elements, so its score is changed in place and the
		// list is re-sorted. Nothing happens until a valid load has set the player's entry.
		if (_loader.IsDataValid() && _myScore != null)
		{
			_myScore.score = newScore;
			_loader.GetData((List<Score> scores) =>
			{
				SortScores(scores);
				RefreshList();	
			});
		}
	}

	/// <summary>Sorts the scores.</summary>
	/// <param name="scores">Scores.</param>
	private void SortScores(List<Score> scores)
	{
		scores.Sort();

		var position = 1;
		scores.ForEach((Score s) =>
		{
			// Entries with a negative rank keep it and take no position. Sorted ranks 7, -1, 9
			// become 1, -1, 2, and the -1 row shows "...".
			if (s.rank >= 0)
			{
				s.rank = position++;
			}
		});
	}

	/// <summary>Gets the list.</summary>
	/// <returns>The list.</returns>
	protected override IEnumerable GetList(object obj)
	{
		return _scores;
	}

	/// <summary>Gets the name of the row prefab.</summary>
	/// <returns>The row prefab name.</returns>
	protected override string GetRowPrefabName()
	{
		return Prefabs.UI_SCORE_ITEM;
	}

	/// <summary>Called when creating a new row.</summary>
	/// <param name="row">Row.</param>
	/// <param name="forObject">For object.</param>
	protected override void OnCreateRow(ListItem row, object forObject)
	{
		UpdateRow(row);
	}

	/// <summary>Updates the row.</summary>
	/// <param name="item">Item.</param>
	protected override void UpdateRow(ListItem item)
	{				
		var data = item.tagObject as Score;
		item.GetCachedComponent<Text>("Rank/Text").text = data.rank >= 0 ? string.Format("{0}.", data.rank) : "...";

		var image = item.GetCachedComponent<Image>("Avatar/Image");

		if (image != null)
		{
			GameController.playerManager.DisplayPicture(data.player, image);
		}

		item.GetCachedComponent<Text>("Avatar/FarmLevel/LevelText").text = data.player.level.ToString();
		item.GetCachedComponent<Text>("Name").text = data.player.name;
		item.GetCachedComponent<Text>("Score").text = data.score.ToString();

		// The player's own row is not interactable, which matches OnItemClick ignoring it.
		item.GetComponent<Selectable>().interactable = !IsMyScore(data);
	}

	public override void OnItemClick (ListItem item)
	{
		var data = item.tagObject as Score;
		if (!IsMyScore(data))
		{
			// The panel closes and the farm loads only when _clickConfirm.OnClick reports the tap
			// as confirmed; its prompt asks the player to tap again.
			if (_clickConfirm.OnClick(data))
			{
				Panel.current.Dismiss();
				GameController.instance.LoadOtherFarm(data.player); 
			}	
		}
	}
}
