/// <summary>
/// Lays the rows of a RecyclerListView out from its adapter and keeps the scroll position.
/// </summary>
public class RecyclerLayout {
	private readonly RecyclerListView _view;
	private RecyclerAdapter _adapter;
	private int _scrollPosition;

	public RecyclerLayout(RecyclerListView view) {
		_view = view;
	}

	/// <summary>
	/// Setting an adapter builds the rows for it; they are built again whenever its data changes.
	/// </summary>
	public RecyclerAdapter adapter {
		get { return _adapter; }
		set {
			_adapter = value;
			if (value != null) {
				value.onDataSetChanged = _view.Populate;
			}
			_view.Populate();
		}
	}

	/// <summary>
	/// Brings the row at position to the top of the list.
	/// </summary>
	public void ScrollToPosition(int position, bool smooth) {
		int count = _adapter == null ? 0 : _adapter.GetCount();
		_scrollPosition = count == 0 ? 0 : UnityEngine.Mathf.Clamp(position, 0, count - 1);
	}

	public int scrollPosition {
		get { return _scrollPosition; }
	}
}
