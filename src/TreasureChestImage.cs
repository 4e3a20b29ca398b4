using UnityEngine;

/// <summary>
/// Chest picture that wobbles while animating is set, e.g. on the offer button.
/// </summary>
public class TreasureChestImage : MonoBehaviour {
	/// <summary>
	/// Degrees of the wobble either way.
	/// </summary>
	public const float WOBBLE_ANGLE = 8f;

	public bool animating;

	private void Update() {
		float angle = animating ? Mathf.Sin(Time.time * Mathf.PI * 2) * WOBBLE_ANGLE : 0;
		transform.localRotation = Quaternion.Euler(0, 0, angle);
	}
}
