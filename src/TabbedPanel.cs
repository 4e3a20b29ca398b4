using UnityEngine;

/// <summary>
/// Panel with a row of tabs; each tab shows one content view, taken from the pool by prefab path
/// (GetContentPrefab) and filled with GetObjectForTab. The panel's object goes to every tab unless
/// a subclass says otherwise.
/// </summary>
public abstract class TabbedPanel : Panel {
	protected Transform _contentPanel;
	protected TabGroup _tabs;

	private View _contentView;
	private string _contentPrefab;
	private int _currentTab = -1;

	protected abstract string GetContentPrefab(int tabIndex);

	protected override void Awake() {
		base.Awake();
		_contentPanel = FindOrCreate<Transform>("Content");
		_tabs = GetComponentInChildren<TabGroup>(true);
		if (_tabs == null) {
			_tabs = gameObject.AddComponent<TabGroup>();
		}
		_tabs.onTabChanged += (b, index) => {
			if (index != _currentTab) {
				ShowTab(index);
			}
		};
	}

	/// <summary>
	/// Opens the tab shown before, or the default tab on a fresh opening.
	/// </summary>
	protected override void ApplyObject(object obj) {
		ShowTab(_currentTab >= 0 ? _currentTab : GetDefaultTab());
	}

	protected virtual int GetDefaultTab() {
		return 0;
	}

	protected virtual object GetObjectForTab(int tabIndex) {
		return _object;
	}

	/// <summary>
	/// Called after a tab's content view was filled.
	/// </summary>
	protected virtual void OnContentViewShown(View view) {
	}

	public void ShowTab(int index) {
		_currentTab = index;
		_tabs.SetCurrent(index, false);

		string prefab = GetContentPrefab(index);
		if (_contentView == null || _contentPrefab != prefab) {
			if (_contentView != null) {
				ObjectPool.Dispose(_contentView.gameObject);
			}
			GameObject go = ObjectPool.GetObject<GameObject>(prefab);
			_contentView = go.GetComponent<View>();
			_contentPrefab = prefab;
			go.transform.SetParent(_contentPanel, false);
			go.SetActive(true);
		}

		if (_contentView != null) {
			_contentView.Show(GetObjectForTab(index), _contentPanel);
			OnContentViewShown(_contentView);
		}
	}

	protected override void OnDismiss() {
		base.OnDismiss();
		_currentTab = -1;
	}

	public int currentTab {
		get { return _currentTab; }
	}

	public View contentView {
		get { return _contentView; }
	}
}
