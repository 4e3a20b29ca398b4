/*
 * Fills a scroll view's content container with one row per element that the subclass's GetList
 * yields. Existing child rows are reused by position, and extra rows come from ObjectPool under
 * the subclass's prefab name. ApplyObject wires each row's ListItem, runs the subclass hooks and
 * parents the row, and leftover children are hidden rather than destroyed. Row clicks reach the
 * action given to SetListItemAction.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public abstract class ListView : View
{
#pragma warning disable 0649
	[SerializeField]
	protected ScrollRect _scrollRect;
	[SerializeField]
	protected Transform _listContainer;
#pragma warning restore 0649
	private System.Action<ListItem> _listItemAction;

	protected abstract void UpdateRow(ListItem item);
	protected abstract IEnumerable GetList(object obj);
	protected abstract void OnCreateRow(ListItem row, object forObject);
	protected abstract string GetRowPrefabName();

	protected virtual void Awake()
	{
		if (_scrollRect == null)
		{
			_scrollRect = GetComponentInChildren<ScrollRect>();
			
			// cannot be null
			if (_scrollRect == null)
			{
				Debug.LogWarning(("No ScrollRect found in " + name));
			}
		}

		_scrollRect.onValueChanged.AddListener(OnListScroll);
		
		// if _scrollRect isn't null and _listContainer is null, set the list container to be the content area for the scroll rect
		if (_scrollRect != null && _listContainer == null)
		{
			_listContainer = _scrollRect.content;
		}
	}

	protected virtual void OnListScroll(Vector2 scroll)
	{
	}

	public void SetListItemAction(Action<ListItem> action)
	{
		_listItemAction = action;
	}
	
	public virtual void AddRow(GameObject row)
	{
		row.transform.SetParent(_listContainer, false);
	}

	protected void RefreshList()
	{
		if (IsShowing())
		{
			LazyUpdate();
		}
	}

	protected override void LazyUpdate()
	{
		// This walks every child, hidden ones included, and refreshes only rows whose ListItem has
		// updating set.
		foreach (Transform rowTransform in listContainer)
		{
			ListItem item = rowTransform.GetComponentInChildren<ListItem>();

			if (item != null && item.updating)
			{
				UpdateRow(item);
			}
		}
	}

	protected override void ApplyObject(object obj)
	{
		GameObject row;
		ListItem item;
		int i = 0;

		foreach (object forObject in GetList(obj))
		{
			row = GetRow(i);
			item = GetOrCreateItem(row, i, forObject);

			row.SetActive(true);

			// A row fresh from the pool has no parent yet, so OnCreateRow runs once for it before
			// AddRow parents it. Reused children skip this step.
			if (row.transform.parent == null)
			{
				OnCreateRow(item, forObject);
			}

			i++;
			UpdateRow(item);
			AddRow(row);
		}

		// now go through the remaining set of row GameObjects available (between i and _listContainer.childCount) and
		// hide them
		for (int j = i; j < _listContainer.childCount; j++)
		{
			// For example, with three items and five children, children 3 and 4 are deactivated.
			_listContainer.GetChild(j).gameObject.SetActive(false);
		}
	}

	protected ListItem GetOrCreateItem(GameObject row, int index, object obj)
	{
		ListItem item = row.GetComponent<ListItem>();

		if (item == null)
		{
			item = row.AddComponent<ListItem>();
		}

		// OnBeforePopulate sees the item before tagObject, index and onClick are overwritten, so
		// it can still read the values left from the row's previous use.
		item.listView = _scrollRect;
		OnBeforePopulate(item, obj);
		item.tagObject = obj;
		item.index = index;
		item.onClick = OnItemClick;

		return item;
	}

	protected virtual void OnBeforePopulate(ListItem item, object forObject)
	{
	} // stub

	public virtual GameObject GetRow(int index)
	{
		if (index < _listContainer.childCount)
		{
			return _listContainer.GetChild(index).gameObject;
		}
		
		return ObjectPool.GetObject<GameObject>(GetRowPrefabName());
	}

	public virtual void OnItemClick(ListItem item)
	{
		if (_listItemAction != null)
		{
			_listItemAction(item);
		}
	}

	public Transform listContainer
	{
		get { return _listContainer; }
		set { _listContainer = value; }
	}
	
	public ScrollRect scrollRect
	{
		get { return _scrollRect; }
	}
}
