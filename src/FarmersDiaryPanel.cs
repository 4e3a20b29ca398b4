using UnityEngine.UI;

/// <summary>
/// The farmer's diary, a book of pages (front, player, stats, weather, duties, atlas); the object
/// is the page to open, or null for the front page.
/// </summary>
public class FarmersDiaryPanel : Panel {
	public const int PAGE_COUNT = 6;

	private Text _pageNumber;
	private int _page;

	protected override void Awake() {
		base.Awake();
		_pageNumber = FindOrCreate<Text>("PageNumber");
		FindOrCreate<Button>("NextButton").onClick.SetListener(() => ShowPage(_page + 1));
		FindOrCreate<Button>("PreviousButton").onClick.SetListener(() => ShowPage(_page - 1));
	}

	protected override void ApplyObject(object obj) {
		SetTitle(Utils.GetLocalized("Panel.FarmersDiary.Title"));
		int? page = obj as int?;
		ShowPage(page.HasValue ? page.Value : 0);
		UIController.hud.SetFarmersDiaryBadgeActive(false);
	}

	public void ShowPage(int page) {
		_page = UnityEngine.Mathf.Clamp(page, 0, PAGE_COUNT - 1);
		_pageNumber.text = (_page + 1).ToString();
	}

	public int page {
		get { return _page; }
	}
}
