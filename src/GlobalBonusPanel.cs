using UnityEngine;
using System;

public class GlobalBonusPanel : Panel {

	/// <summary>
	/// Current view.
	/// </summary>
	private View _view;		

	/// <summary>
	/// Current view name.
	/// </summary>
	private String _viewName;

	/// <summary>
	/// Content transform.
	/// </summary>
	private Transform _content;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected override void Awake()
	{
		base.Awake ();

		_content = transform.Find ("Wrapper/Content");
	}

	/// <summary>
	/// Applies the object.
	/// </summary>
	protected override void ApplyObject (object obj)
	{
		var rng = obj as GlobalEventController;
		var evt = rng.currentEvent;
		String panelName = null;

		// An event that hasn't started, or still has time left before its start, shows the
		// no-event screen instead.
		if (evt == null || !evt.started || evt.timeToStart.TotalSeconds > 0)
		{
			panelName = Prefabs.UI_NO_EVENT_VIEW;
		}
		else
		{
			panelName = Prefabs.UI_GLOBAL_BONUS_VIEW;
		}

		// check if the view needs to be changed
		if (_viewName != panelName)
		{
			// destroy current panel
			if (_content.childCount > 0)
			{
				// Only the first child is returned to the pool, so content is expected to hold one
				// view at a time.
				ObjectPool.Dispose(_content.GetChild(0).gameObject);
			}

			// get new panel from pool and add it to the content
			GameObject g = ObjectPool.GetObject<GameObject>(panelName);
			_view = g.GetComponent<View>();

			g.SetActive(true);
			g.transform.SetParent(_content, false);
			
			_viewName = panelName;
		}


		SetTitle (Utils.GetLocalized("Panel.Events.Title"));
		// Recreate runs on every apply, also when the view was kept, so the timers and texts stay
		// current.
		_view.Recreate (obj);
	}
}
