using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The heads-up display on the 3D canvas: currency and level indicators and the buttons that open
/// the main panels (UIController wires them). Its parts are its children, found by name; a part
/// the scene lacks is created empty so the HUD always works.
/// </summary>
public class HUD : MonoBehaviour {
	/// <summary>
	/// The daily task button, which plays an animation when a task moves on.
	/// </summary>
	public class DailyTaskIndicator : Indicator {
		private Transform _check;

		protected override void Awake() {
			base.Awake();
			_check = transform.Find("Check");
		}

		public void AnimateTask(Duty duty) {
			if (_check != null) {
				_check.gameObject.SetActive(duty.IsCompleted());
			}
			Animate(null);
		}
	}

	public Button shopButton;
	public Button settingsButton;
	public BadgedButton socialButton;
	public Button farmersDiaryButton;
	public Button offlineButton;
	public Button saveFailButton;
	public Button homeButton;
	public Button farmInfoButton;
	public Button reportButton;
	public Button inviteButton;
	public Button playerLikeButton;
	public Button farmLoveButton;
	public Button iapSaleButton;
	public TimeLimitedOfferButton timeLimitedOfferButton;

	public Indicator coinsIndicator;
	public Indicator gemsIndicator;
	public Indicator farmLevelIndicator;
	public Indicator farmLoveIndicator;
	public DailyTaskIndicator dailyTaskIndicator;

	public GameObject VIPHUD;

	private Transform _content;
	private Transform _questButtons;
	private GameObject _farmersDiaryBadge;
	private GameObject _attention;
	private GameObject _welcome;
	private Text _likesText;
	private bool _isShowing = true;
	private readonly List<Button> _questButtonPool = new List<Button>();

	private void Awake() {
		_content = Child("Content");
		shopButton = Part<Button>("ShopButton");
		settingsButton = Part<Button>("SettingsButton");
		socialButton = Part<BadgedButton>("SocialButton");
		farmersDiaryButton = Part<Button>("FarmersDiaryButton");
		offlineButton = Part<Button>("OfflineButton");
		saveFailButton = Part<Button>("SaveFailButton");
		homeButton = Part<Button>("HomeButton");
		farmInfoButton = Part<Button>("FarmInfoButton");
		reportButton = Part<Button>("ReportButton");
		inviteButton = Part<Button>("InviteButton");
		playerLikeButton = Part<Button>("PlayerLikeButton");
		farmLoveButton = Part<Button>("FarmLoveButton");
		iapSaleButton = Part<Button>("IAPSaleButton");

		Transform offer = Child("TimeLimitedOfferButton");
		// The offer button needs its animator and chest picture before it wakes.
		offer.gameObject.GetOrAddComponent<ButtonTransitionAnimator>();
		if (offer.GetComponentInChildren<TreasureChestImage>(true) == null) {
			GameObject chest = new GameObject("ChestImage");
			chest.transform.SetParent(offer, false);
			chest.AddComponent<TreasureChestImage>();
		}
		timeLimitedOfferButton = offer.gameObject.GetOrAddComponent<TimeLimitedOfferButton>();

		coinsIndicator = Part<Indicator>("CoinsIndicator");
		gemsIndicator = Part<Indicator>("GemsIndicator");
		farmLevelIndicator = Part<Indicator>("FarmLevelIndicator");
		farmLoveIndicator = Part<Indicator>("FarmLoveIndicator");
		dailyTaskIndicator = Part<DailyTaskIndicator>("DailyTaskIndicator");

		VIPHUD = Child("VIPHUD").gameObject;
		_questButtons = Child("QuestButtons");
		_farmersDiaryBadge = Child("FarmersDiaryButton/Badge").gameObject;
		_attention = Child("Attention").gameObject;
		_welcome = Child("Welcome").gameObject;
		_likesText = Part<Text>("PlayerLikeButton/Text");

		// Only one of these shows at a time, when the game says so.
		offlineButton.gameObject.SetActive(false);
		saveFailButton.gameObject.SetActive(false);
		iapSaleButton.gameObject.SetActive(false);
		timeLimitedOfferButton.gameObject.SetActive(false);
		_attention.SetActive(false);
	}

	private Transform Child(string path) {
		Transform node = transform;
		foreach (string name in path.Split('/')) {
			Transform child = node.Find(name);
			if (child == null) {
				child = new GameObject(name).transform;
				child.SetParent(node, false);
			}
			node = child;
		}
		return node;
	}

	private T Part<T>(string path) where T : Component {
		return Child(path).gameObject.GetOrAddComponent<T>();
	}

	public bool isShowing {
		get { return _isShowing; }
	}

	/// <summary>
	/// Shows or hides the HUD's content at the end of duration seconds.
	/// </summary>
	public void AnimateVisibility(bool visible, float duration) {
		_isShowing = visible;
		StopAllCoroutines();
		StartCoroutine(SetVisibleAfter(visible, duration));
	}

	private IEnumerator SetVisibleAfter(bool visible, float duration) {
		yield return new WaitForSeconds(duration);
		_content.gameObject.SetActive(visible);
	}

	public void UpdateCurrencyValues() {
		coinsIndicator.SetValue(GameController.store.coins);
		gemsIndicator.SetValue(GameController.store.gems);
	}

	/// <summary>
	/// One button per daily quest; pressing it opens the quest.
	/// </summary>
	public void UpdateQuestButtons() {
		int i = 0;
		foreach (Quest quest in GameController.dailyQuests.quests) {
			if (i == _questButtonPool.Count) {
				GameObject go = new GameObject("QuestButton" + i);
				go.transform.SetParent(_questButtons, false);
				_questButtonPool.Add(go.AddComponent<Button>());
			}
			Button button = _questButtonPool[i++];
			Quest q = quest;
			button.onClick.SetListener(() => UIController.instance.ShowQuestPanel(q));
			button.gameObject.SetActive(true);
		}
		for (; i < _questButtonPool.Count; i++) {
			_questButtonPool[i].gameObject.SetActive(false);
		}
	}

	public void SetFarmersDiaryBadgeActive(bool active) {
		_farmersDiaryBadge.SetActive(active);
	}

	/// <summary>
	/// The attention mark calls the player to something waiting (a pet to play with).
	/// </summary>
	public void HideAttention() {
		_attention.SetActive(false);
	}

	public void OnPlayerLiked(int amount) {
		_likesText.text = string.Format("+{0}", amount);
		playerLikeButton.interactable = false;
	}

	public void SetSocialButtonEnabled(bool enabled) {
		socialButton.interactable = enabled;
	}

	/// <summary>
	/// On another player's farm the visitor buttons (home, info, report, invite, like) replace
	/// the owner's ones.
	/// </summary>
	public void SetVisitorUIEnabled(Player player, bool enabled) {
		homeButton.gameObject.SetActive(enabled);
		farmInfoButton.gameObject.SetActive(enabled);
		reportButton.gameObject.SetActive(enabled);
		inviteButton.gameObject.SetActive(enabled);
		playerLikeButton.gameObject.SetActive(enabled);
		playerLikeButton.interactable = enabled;
		_likesText.text = null;

		shopButton.gameObject.SetActive(!enabled);
		farmersDiaryButton.gameObject.SetActive(!enabled);
		_questButtons.gameObject.SetActive(!enabled);
	}

	/// <summary>
	/// The welcome hints show on a brand new farm only.
	/// </summary>
	public void SetWelcomeUIEnabled(bool enabled) {
		_welcome.SetActive(enabled);
	}
}
