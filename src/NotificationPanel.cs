using System;

/// <summary>
/// Dialog announcing something (event started, medal, achievement); it plays a sound when shown
/// unless its content view turns that off.
/// </summary>
public class NotificationPanel : Dialog {
	public bool playSound = true;

	private Action<NotificationPanel> _onDismiss;

	public override void OnBeforeShow() {
		base.OnBeforeShow();
		playSound = true;
		_onDismiss = null;
	}

	public new NotificationPanel SetContentView(View view) {
		base.SetContentView(view);
		return this;
	}

	public NotificationPanel SetOnDismissAction(Action<NotificationPanel> action) {
		_onDismiss = action;
		return this;
	}

	protected override void ApplyObject(object obj) {
		base.ApplyObject(obj);
		if (playSound) {
			SoundManager.instance.Play("fireworks");
		}
	}

	protected override void OnDismiss() {
		base.OnDismiss();
		if (_onDismiss != null) {
			Action<NotificationPanel> action = _onDismiss;
			_onDismiss = null;
			action(this);
		}
	}
}
