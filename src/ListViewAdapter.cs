using System.Collections.Generic;

/// <summary>
/// The adapter a RecyclerListView makes for itself: it holds the objects of the view's GetList
/// and lets the view decorate the rows (UpdateRow).
/// </summary>
public class ListViewAdapter : ListAdapter<object> {
	private readonly RecyclerListView _view;

	public ListViewAdapter(RecyclerListView view) {
		_view = view;
	}

	public override object GetTagObject(int position) {
		return _items[position];
	}

	public override void Bind(ListItem row) {
		_view.BindRow(row);
	}
}
