using System;

/// <summary>
/// Source of the rows of a RecyclerListView: how many there are, the object each row shows and
/// how a row is decorated for it. onDataSetChanged tells the list to build its rows again.
/// </summary>
public abstract class RecyclerAdapter {
	/// <summary>
	/// The row prefab used when the adapter does not name another.
	/// </summary>
	public const string ACTION_ROW_PREFAB = "Prefabs/UI/ActionListItem";

	public Action onDataSetChanged;

	public abstract int GetCount();

	public abstract object GetTagObject(int position);

	/// <summary>
	/// Decorates a row for the object in its tagObject.
	/// </summary>
	public abstract void Bind(ListItem row);

	public virtual string GetRowPrefabName() {
		return ACTION_ROW_PREFAB;
	}
}
