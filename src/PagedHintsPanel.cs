/*
 * Shows hints one page at a time: the setters fill parallel arrays of titles, subtitles and
 * content prefab paths, ApplyObject opens the first page, and each page's content comes from
 * ObjectPool and goes back to it when the page changes or the panel is dismissed. The page count
 * is the number of content prefabs; a page without a title or subtitle shows null there.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Hints on several pages, each with a title, a subtitle and a content prefab; next and previous
/// turn the pages.
/// </summary>
public class PagedHintsPanel : Panel {
	private string[] _titles = new string[0];
	private string[] _subtitles = new string[0];
	private string[] _contentPrefabs = new string[0];

	private Text _subtitle;
	private Transform _content;
	private GameObject _page;
	private int _pageIndex;
	private bool _animate;

	protected override void Awake() {
		base.Awake();
		_subtitle = FindOrCreate<Text>("Subtitle");
		_content = FindOrCreate<Transform>("Content");
		FindOrCreate<Button>("NextButton").onClick.SetListener(() => ShowPage(_pageIndex + 1));
		FindOrCreate<Button>("PreviousButton").onClick.SetListener(() => ShowPage(_pageIndex - 1));
	}

	public PagedHintsPanel SetTitles(params string[] titles) {
		_titles = titles;
		return this;
	}

	public PagedHintsPanel SetSubtitles(params string[] subtitles) {
		_subtitles = subtitles;
		return this;
	}

	public PagedHintsPanel SetContentPrefabs(params string[] contentPrefabs) {
		_contentPrefabs = contentPrefabs;
		return this;
	}

	protected override void ApplyObject(object obj) {
		// Only a boxed true makes the pages animate; null or any other object does not.
		_animate = obj is bool && (bool) obj;
		ShowPage(0);
	}

	/// <summary>
	/// Pages wrap around at both ends.
	/// </summary>
	public void ShowPage(int index) {
		int count = _contentPrefabs.Length;
		// With 3 pages, -1 gives (-1 % 3 + 3) % 3 = 2 and 3 gives 0; adding count offsets the
		// negative remainder C# gives.
		_pageIndex = count == 0 ? 0 : (index % count + count) % count;
		SetTitle(_pageIndex < _titles.Length ? _titles[_pageIndex] : null);
		_subtitle.text = _pageIndex < _subtitles.Length ? _subtitles[_pageIndex] : null;

		if (_page != null) {
			ObjectPool.Dispose(_page);
			_page = null;
		}
		if (count > 0) {
			_page = ObjectPool.GetObject<GameObject>(_contentPrefabs[_pageIndex]);
			_page.transform.SetParent(_content, false);
			_page.SetActive(true);
			View view = _page.GetComponent<View>();
			if (view != null) {
				view.Show(_animate, _content);
			}
		}
	}

	protected override void OnDismiss() {
		base.OnDismiss();
		if (_page != null) {
			ObjectPool.Dispose(_page);
			_page = null;
		}
	}

	public int pageIndex {
		get { return _pageIndex; }
	}
}
