/*
 * Lets a Panel act as a recycling list by attaching a private RecyclerListView subclass to the
 * same GameObject. That inner view forwards its hooks back to the panel's abstract and virtual
 * members. ApplyObject stores the object and asks the inner view to recreate its rows. The
 * optional loading and empty views are handed over when the inner view wakes, and OnDataAvailable
 * tells it that data has arrived.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public abstract class ListViewPanel : Panel
{
	public Action<ListItem> onItemClick;

#pragma warning disable 0649
	[SerializeField]
	protected Transform _loadingView;
	[SerializeField]
	protected Transform _emptyView;
#pragma warning restore 0649

	private InternalListView _listView;

	protected override void Awake()
	{
		base.Awake();

		// Reuses an InternalListView already on the object or adds one. The panel reference is set
		// here and again in the inner view's own Awake.
		_listView = base.gameObject.GetComponent<InternalListView>();

		if (_listView == null)
		{
			_listView = base.gameObject.AddComponent<InternalListView>();
		}
				
		_listView.panel = this;
	}
	
	/// <summary>
	/// Returning false lets the inner view parent the row itself, while an override that returns
	/// true takes over placement.
	/// </summary>
	public virtual bool AddRow(GameObject row)
	{
		return false;
	}

	protected abstract void UpdateRow(ListItem item);

	protected abstract IEnumerable GetList(object obj);

	protected abstract void OnCreateRow(ListItem row, object forObject);

	protected abstract string GetRowPrefabName();

	protected override void ApplyObject(object obj)
	{
		_object = obj;
		_listView.Recreate(obj);
	}

	public virtual void OnItemClick(ListItem item)
	{
		if (onItemClick != null)
		{
			onItemClick(item);
		}
	}

	/// <summary>
	/// A null result makes the inner view fall back to its own GetRow.
	/// </summary>
	protected virtual GameObject GetRow(int index)
	{
		return null;
	}

	protected virtual void OnListScroll(Vector2 scroll)
	{
	}

	protected virtual void OnBeforePopulate(ListItem item, object forObject)
	{
	}

	/// <summary>
	/// Returning false hands the request to RecyclerListView's own handling. A panel that returns
	/// true takes charge of loading and must then call OnDataAvailable.
	/// </summary>
	protected virtual bool RequestDataLoad()
	{
		return false;
	}

	protected void OnDataAvailable()
	{
		_listView.OnDataAvailableProxy();
	}

	/// <summary>
	/// The internal list view. This class just calls the owning panel and hooks up the callbacks.
	/// </summary>
	private class InternalListView : RecyclerListView
	{
		public ListViewPanel panel;

		protected override void Awake()
		{
			base.Awake();
			panel = GetComponent<ListViewPanel>();

			// _loadingView and _emptyView are read from the ListViewPanel on this GameObject, so
			// only serialized assignments present at wake time take effect.
			if (panel._loadingView != null)
			{
				SetLoadingView(panel._loadingView);
			}

			if (panel._emptyView != null)
			{
				SetEmptyView(panel._emptyView);
			}
		}
	
		protected override void RequestDataLoad()
		{
			// assume by default the data is loaded immediately, but not strictly necessarily this being the case
			if(!panel.RequestDataLoad())
			{
				base.RequestDataLoad();
			}
		}

		public void OnDataAvailableProxy()
		{
			OnDataAvailable();
		}
		
		protected override IEnumerable GetList(object obj)
		{
			return panel.GetList(obj);
		}

		protected override string GetRowPrefabName()
		{
			return panel.GetRowPrefabName();
		}

		protected override void OnCreateRow(ListItem row, object forObject)
		{
			panel.OnCreateRow(row, forObject);
		}

		protected override void UpdateRow(ListItem item)
		{
			panel.UpdateRow(item);
		}

		protected override bool UpdateSelf()
		{
			return panel.UpdateSelf();
		}
		
		public override void AddRow(GameObject row)
		{
			if (!panel.AddRow(row))
			{
				base.AddRow(row);
			}
		}

		public override GameObject GetRow(int index)
		{
			GameObject row = panel.GetRow(index);

			if (row == null)
			{
				row = base.GetRow(index);
			}

			return row;
		}

		protected override void OnBeforePopulate(ListItem item, object forObject)
		{
			panel.OnBeforePopulate(item, forObject);
		}

		public override void OnItemClick(ListItem item)
		{
			panel.OnItemClick(item);
		}

		protected override void OnListScroll(Vector2 scroll)
		{
			panel.OnListScroll(scroll);
		}
	}

	public Transform listContainer
	{
		get
		{
			return _listView.listContainer;
		}
		set
		{
			_listView.listContainer = value;
		}
	}
	
	public RecyclerLayout layout
	{
		get {
			return _listView.layout;
		}
	}
	
	public ScrollRect scrollRect
	{
		get { return _listView.scrollRect; }
	}

	public RecyclerAdapter adapter
	{
		get {
			return _listView.adapter;
		}
	}
}
