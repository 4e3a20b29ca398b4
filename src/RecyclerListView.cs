using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// List view whose rows come from an adapter (RecyclerLayout.adapter). By default the adapter is a
/// ListViewAdapter over GetList: ApplyObject asks for the data (RequestDataLoad, which may answer
/// later through OnDataAvailable), shows the loading view meanwhile and the empty view when the
/// list is empty.
/// </summary>
public abstract class RecyclerListView : ListView {
	private RecyclerLayout _layout;
	private Transform _loadingView;
	protected Transform _emptyView;

	protected override void Awake() {
		// A bare prefab gets a scroll rect with a content area for the rows.
		if (GetComponentInChildren<ScrollRect>() == null) {
			gameObject.AddComponent<ScrollRect>();
		}
		base.Awake();
		if (listContainer == null) {
			listContainer = FindOrCreate<Transform>("Content");
		}
		_layout = new RecyclerLayout(this);
		_layout.adapter = new ListViewAdapter(this);
	}

	public void SetLoadingView(Transform loadingView) {
		_loadingView = loadingView;
		_loadingView.gameObject.SetActive(false);
	}

	public void SetEmptyView(Transform emptyView) {
		_emptyView = emptyView;
		_emptyView.gameObject.SetActive(false);
	}

	/// <summary>
	/// Shows rows for another adapter; null empties the list.
	/// </summary>
	public void SetAdapter(RecyclerAdapter adapter) {
		_layout.adapter = adapter;
	}

	protected override void ApplyObject(object obj) {
		OnLoading(true);
		RequestDataLoad();
	}

	/// <summary>
	/// Loads the data of the list; the data is there at once unless a subclass loads it and calls
	/// OnDataAvailable later.
	/// </summary>
	protected virtual void RequestDataLoad() {
		OnDataAvailable();
	}

	protected void OnDataAvailable() {
		OnLoading(false);
		ListViewAdapter listAdapter = adapter as ListViewAdapter;
		if (listAdapter != null) {
			List<object> items = new List<object>();
			IEnumerable list = GetList(_object);
			if (list != null) {
				foreach (object item in list) {
					items.Add(item);
				}
			}
			listAdapter.SetItems(items);
		} else {
			Populate();
		}
	}

	protected void OnLoading(bool loading) {
		if (_loadingView != null) {
			_loadingView.gameObject.SetActive(loading);
		}
		if (loading && _emptyView != null) {
			_emptyView.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Builds one row per adapter position, reusing the rows there are and hiding the rest.
	/// </summary>
	internal void Populate() {
		RecyclerAdapter source = adapter;
		int count = source == null ? 0 : source.GetCount();
		for (int i = 0; i < count; i++) {
			object forObject = source.GetTagObject(i);
			GameObject row = GetRow(i);
			ListItem item = GetOrCreateItem(row, i, forObject);
			row.SetActive(true);
			// A row without a parent is new from the pool.
			if (row.transform.parent == null) {
				OnCreateRow(item, forObject);
			}
			source.Bind(item);
			AddRow(row);
		}
		for (int j = count; j < listContainer.childCount; j++) {
			listContainer.GetChild(j).gameObject.SetActive(false);
		}
		if (_emptyView != null) {
			_emptyView.gameObject.SetActive(count == 0);
		}
	}

	internal void BindRow(ListItem row) {
		UpdateRow(row);
	}

	/// <summary>
	/// The row at an adapter position.
	/// </summary>
	public ListItem GetItem(int position) {
		return listContainer.GetChild(position).GetComponent<ListItem>();
	}

	/// <summary>
	/// True while one of the rows is being dragged.
	/// </summary>
	public bool isDragging {
		get {
			foreach (Transform row in listContainer) {
				ListItem item = row.GetComponent<ListItem>();
				if (item != null && row.gameObject.activeSelf && item.dragging) {
					return true;
				}
			}
			return false;
		}
	}

	public RecyclerLayout layout {
		get { return _layout; }
	}

	public RecyclerAdapter adapter {
		get { return _layout.adapter; }
	}
}
