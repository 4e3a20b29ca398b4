using UnityEngine;

/// <summary>
/// Panel that shows a content view, taken from the pool by the caller, under its Content child;
/// Show hands the object on to the content view.
/// </summary>
public class Dialog : Panel {
	protected Transform _content;
	protected View _contentView;

	protected override void Awake() {
		base.Awake();
		_content = FindOrCreate<Transform>("Content");
	}

	public new Dialog SetTitle(string title) {
		base.SetTitle(title);
		return this;
	}

	public Dialog SetContentView(View view) {
		_contentView = view;
		view.transform.SetParent(_content, false);
		return this;
	}

	protected override void ApplyObject(object obj) {
		if (_contentView != null) {
			_contentView.Show(obj, _content);
		}
	}

	/// <summary>
	/// The content view goes back to the pool with the dialog.
	/// </summary>
	protected override void OnDismiss() {
		base.OnDismiss();
		if (_contentView != null) {
			ObjectPool.Dispose(_contentView.gameObject);
			_contentView = null;
		}
	}
}
