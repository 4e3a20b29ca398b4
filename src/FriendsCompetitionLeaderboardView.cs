/*
 * Feeds a competition leaderboard with friends' scores and retitles its parent panel after the
 * base view has applied its data.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Friends  competition leaderboard view.
/// </summary>
public class FriendsCompetitionLeaderboardView : CompetitionLeaderboardView 
{
	protected override void ApplyObject (object obj)
	{
		base.ApplyObject (obj);

		// The title goes on the nearest Panel above this view, so the view must sit inside one.
		transform.GetComponentInParent<Panel>().SetTitle (Utils.GetLocalized("Panel.Events.FriendsLeaderboard"));
	}

	protected override void LoadScores (Action<List<Score>> callback)
	{
		var slm = GameController.socialListsManager;

		slm.GetLeaderboardFriends((List<PlayerRelationship> friends) => 
		{
			// With no friends the backend is never queried, and the callback gets an empty list at
			// once.
			if (friends.Count == 0)
			{
				callback(new List<Score>());
			}
			else
			{
				var friendIds = friends.Select((pr) => pr.relatedPlayer.id).ToArray();
				Backend.instance.GetFriendsScores(competition.leaderBoard, friendIds, null, null, callback);
			}
		});
	}

	/// <summary>
	/// Gets the row prefab name.
	/// </summary>
	/// <returns>The row prefab name.</returns>
	protected override string GetRowPrefabName()
	{
		return Prefabs.UI_SCORE_ITEM;
	}
}
