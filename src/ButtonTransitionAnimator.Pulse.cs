using UnityEngine;

/// <summary>
/// The pulse of the button: it grows a little over a second and a half, then BackFromPulse
/// shrinks it back and starts the next pulse, until the pulse is cancelled.
/// </summary>
public partial class ButtonTransitionAnimator
{
	private void Pulse()
	{
		CancelTransition();
		_currentTransition = new TransformInterpolator(transform, new DecelerateInterpolator(2), 1.5f);
		if (_pulseGraphic != null)
		{
			_currentTransition.onTransformationStep = (progress) =>
			{
				_pulseGraphic.SetAlpha(progress);
			};
		}
		_currentTransition.onTransformationEnd = BackFromPulse;
		_currentTransition.TransformScale(Vector3.one * 1.1f * _animationScale, 0);
	}
}
