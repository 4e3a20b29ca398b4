using UnityEngine;

/// <summary>
/// Content of a hints panel: a picture of how something works, whose animation plays when the
/// panel is shown with animate set.
/// </summary>
public class HintsView : View {
	protected Animator animator;

	protected virtual void Awake() {
		animator = GetComponentInChildren<Animator>();
	}

	protected override void ApplyObject(object obj) {
		bool animate = obj is bool && (bool) obj;
		if (animator != null) {
			animator.enabled = animate;
		}
	}

	protected override bool UpdateSelf() {
		return false;
	}
}
