using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Plays the collection of a reward on the HUD: its items appear one after another from a point
/// and each one is reported to the callback with the screen position it appeared at.
/// </summary>
public class HUDItemAnimator : MonoBehaviour {
	/// <summary>
	/// Seconds between two items of a reward.
	/// </summary>
	public const float ITEM_DELAY = 0.3f;

	/// <summary>
	/// position is a world position with isWorldPosition, otherwise a screen position.
	/// </summary>
	public void AnimateReward(Reward reward, Vector3 position, bool isWorldPosition, Action<ProductCount, Vector3> callback) {
		Vector3 screenPosition = isWorldPosition ? Camera.main.WorldToScreenPoint(position) : position;
		StartCoroutine(AnimateItems(reward, screenPosition, callback));
	}

	private IEnumerator AnimateItems(Reward reward, Vector3 screenPosition, Action<ProductCount, Vector3> callback) {
		foreach (ProductCount pc in reward.items) {
			if (callback != null) {
				callback(pc, screenPosition);
			}
			yield return new WaitForSeconds(ITEM_DELAY);
		}
	}
}
