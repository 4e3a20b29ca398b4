using UnityEngine;

/// <summary>
/// Hint content showing how animals are fed or collected from, by the variant it is shown with.
/// </summary>
public class AnimalFeedInfoView : HintsView {
	public enum Variant {
		AnimalFeedAnimation,
		AnimalCollectAnimation
	}

	/// <summary>
	/// Plays the animation named after the variant.
	/// </summary>
	protected override void ApplyObject(object obj) {
		Variant variant = (Variant) obj;
		base.ApplyObject(true);
		if (animator != null) {
			animator.Play(variant.ToString());
		}
	}
}
