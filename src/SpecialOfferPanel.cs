/*
 * Shows a time-limited discount offer on a world-space panel, with a price, a crossed-out real
 * value, a bonus badge, a countdown, a pack layout and a visitor model. ApplyObject fills
 * everything from an IAPDiscount, picking one pack container by the chests in the bundle and one
 * visitor by substrings of the discount id. The buy button starts a store purchase and swaps the
 * items for a loading view; the store's purchase callback, subscribed for the panel's whole
 * lifetime, hides the loading view and dismisses the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;

public class SpecialOfferPanel : WorldSpacePanel
{
	private IAPDiscount _discount;
	private Animator _visitorAnimator = null;
	private TextSpeechAnimator _intro;

	private GameObject _content;
	private GameObject _loading;

	private Text _counter;
	private Text _oldPrice;
	private Text _discountBadge;
	string _description;

	/// <summary>
	/// False until the first ApplyObject, so only the first showing animates the intro text.
	/// </summary>
	private bool _shown;

	private View _toolsPackContainer;
	private View _chestsCurrencyContainer;
	private View _chestsContainer;
	private View _chestsCurrencyToolsContainer;
	private View _chestCurrencyDecorationsContainer;

	GameObject _visitorBusinessman;
	GameObject _visitorHipster;
	GameObject _visitorFarmer;
	GameObject _visitorMayor;
	GameObject _visitorPetPatron;

	int _panelLayer;
	Button _purchaseButton;

	/// <summary>
	/// Children are found by fixed hierarchy paths, so renaming any of them makes the matching Find
	/// return null.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		_panelLayer = LayerMask.NameToLayer("UI3D");

		_intro = transform.Find("Wrapper/Description").GetComponent<TextSpeechAnimator>();
		_content = transform.Find("Wrapper/Items").gameObject;
		_loading = transform.Find("Wrapper/Loading").gameObject;

		_counter = transform.Find("Wrapper/Items/Counter/Counter/Text").GetComponent<Text>();
		_oldPrice = transform.Find("Wrapper/Items/OldPrice/Text").GetComponent<Text>();
		_discountBadge = transform.Find("Wrapper/SaleBadge/Text").GetComponent<Text>();

		_visitorBusinessman = transform.Find("Wrapper/VisitorWrapper/VisitorModel/Businessman").gameObject;
		_visitorMayor = transform.Find("Wrapper/VisitorWrapper/VisitorModel/Mayor").gameObject;
		_visitorHipster = transform.Find("Wrapper/VisitorWrapper/VisitorModel/Hipster").gameObject;
		_visitorPetPatron = transform.Find("Wrapper/VisitorWrapper/VisitorModel/PetPatron").gameObject;
		_visitorFarmer = transform.Find("Wrapper/VisitorWrapper/VisitorModel/Farmer").gameObject;

		_toolsPackContainer = transform.Find("Wrapper/Items/ToolsPack").GetComponent<View>();
		_chestsCurrencyContainer = transform.Find("Wrapper/Items/ChestCurrencyPack").GetComponent<View>();
		_chestsContainer = transform.Find("Wrapper/Items/ChestPack").GetComponent<View>();
		_chestsCurrencyToolsContainer = transform.Find("Wrapper/Items/ChestCurrencyToolsPack").GetComponent<View>();
		_chestCurrencyDecorationsContainer = transform.Find("Wrapper/Items/ChestCurrencyDecorationsPack").GetComponent<View>();

		_purchaseButton = transform.Find("Wrapper/Items/BuyButton").GetComponent<Button>();

		// Paired with the removal in OnDestroy so a destroyed panel is not called back.
		GameController.store.purchaseCallback += OnPurchaseResult;
	}

	void OnDestroy()
	{
		GameController.store.purchaseCallback -= OnPurchaseResult;
	}

	protected override void ApplyObject(object obj)
	{
		_discount = obj as IAPDiscount;
		// obj must be an IAPDiscount; any other type leaves _discount null and the next line
		// throws.
		_discount.shown = true;

		_purchaseButton.GetComponentInChildren<Text>().text = _discount.item.priceLocalized;
		_oldPrice.text = _discount.item.realValuePriceLocalized;
		_discountBadge.text = Utils.GetLocalized("UI.IAPBonus", _discount.bonus);
		_description = _discount.GetTitle();

		// Stops the HUD button pulsing and moves the pulse onto this panel's buy button.
		UIController.hud.timeLimitedOfferButton.SetPulseEnabled(false);
		_purchaseButton.GetComponent<ButtonTransitionAnimator>().SetPulseEnabled(true);
		// The lambda reads _discount at click time, so a later ApplyObject changes what gets
		// bought.
		Utils.SetListener(_purchaseButton.onClick, () => { BuyItem(_discount.item); });
		_counter.text = Utils.FormatLong(_discount.timeLeft);

		ShowProperPack(_discount);
		ShowProperVisitorModel(_discount);

		// On later showings the text is set at once instead of being animated again.
		if (_shown)
			_intro.text.text = _description;
		else
			_intro.Animate(_description);
		_shown = true;

		MyGameAnalytics.LogDesign("IAP_OFFER_OPEN", new Pair<MyGameAnalytics.ParameterType, string>(MyGameAnalytics.ParameterType.TYPE, _discount.item.id));
	}

	private void ShowProperVisitorModel(IAPDiscount discount)
	{
		GameObject active = _visitorMayor;
		string discountId = discount.id;
		// Checks run in order, so an id such as "welcome_coins" matches "welcome" first and gets
		// the mayor; an id matching none of the substrings gets the pet patron.
		if (discountId.Contains("welcome") || discountId.Contains("tools"))
			active = _visitorMayor;
		else if (discountId.Contains("coins"))
			active = _visitorBusinessman;
		else if (discountId.Contains("cards"))
			active = _visitorHipster;
		else if (discountId.Contains("fish"))
			active = _visitorFarmer;
		else
			active = _visitorPetPatron;

		// Exactly one visitor model is left active.
		_visitorMayor.gameObject.SetActive(active == _visitorMayor);
		_visitorBusinessman.gameObject.SetActive(active == _visitorBusinessman);
		_visitorHipster.gameObject.SetActive(active == _visitorHipster);
		_visitorFarmer.gameObject.SetActive(active == _visitorFarmer);
		_visitorPetPatron.gameObject.SetActive(active == _visitorPetPatron);

		// OnDismiss later hides this animator's object, so ShowProperVisitorModel must run before
		// the panel is dismissed.
		_visitorAnimator = active.GetComponentInChildren<Animator>();
		_visitorAnimator.gameObject.SetActive(true);
		_visitorAnimator.SetBool("IsMoving", false);
		_visitorAnimator.Play("ImpatientAnim2");
	}


	private void ShowProperPack(IAPDiscount discount)
	{
		int chestCount = discount.item.items.Count(pc => pc.product is TreasureChestProduct);

		View activeView;
		// Three chests pick the chest pack; zero, two or more than three chests fall to the tools
		// pack.
		if (chestCount == 3)
			activeView = _chestsContainer;
		else if (chestCount == 1)
		{
			var count = discount.item.items.Count;
			// With one chest, three items in total pick the chest and currency layout, for example
			// a chest, coins and gems; otherwise any packed decoration picks the decorations
			// layout, else the currency and tools layout.
			if (count == 3)
				activeView = _chestsCurrencyContainer;
			else if (discount.item.items.Any(pc => pc.product is PackedDecoration))
				activeView = _chestCurrencyDecorationsContainer;
			else
				activeView = _chestsCurrencyToolsContainer;
		}
		else
		{
			activeView = _toolsPackContainer;
		}

		// An already showing container is recreated with the new discount instead of being shown
		// again.
		if (activeView.IsShowing())
		{
			activeView.Recreate(discount);
		}
		else
		{
			activeView.Show(discount);
		}

		_toolsPackContainer.gameObject.SetActive(activeView == _toolsPackContainer);
		_chestsCurrencyContainer.gameObject.SetActive(activeView == _chestsCurrencyContainer);
		_chestsContainer.gameObject.SetActive(activeView == _chestsContainer);
		_chestsCurrencyToolsContainer.gameObject.SetActive(activeView == _chestsCurrencyToolsContainer);
		_chestCurrencyDecorationsContainer.gameObject.SetActive(activeView == _chestCurrencyDecorationsContainer);
	}

	private void BuyItem(VirtualItem virtualItem)
	{
		// A purchase only starts on the player's own farm; elsewhere a toast is shown and nothing
		// is bought.
		if (GameController.playerManager.IsCurrentPlayerMe())
		{
			ShowLoading(true);
			GameController.store.Purchase(virtualItem);
			MyGameAnalytics.LogDesign("IAP_OFFER_START", new Pair<MyGameAnalytics.ParameterType, string>(MyGameAnalytics.ParameterType.ID, _discount.item.id));

		}
		else
			UIController.ShowToastMessage(Utils.GetLocalized("UI.GoBackToFarm"));
	}

	private void OnPurchaseResult(string id)
	{
		// Runs for every purchase callback while the panel exists, whatever id is passed.
		ShowLoading(false);
		Dismiss();
	}

	public void ShowLoading(bool show)
	{
		_loading.SetActive(show);
		_content.SetActive(!show);
	}

	protected override void OnDismiss()
	{
		_visitorAnimator.gameObject.SetActive(false);
		base.OnDismiss();
	}

	protected override void OnDisable()
	{
		base.OnDisable();
	}

	protected override void LazyUpdate()
	{
		base.LazyUpdate();

		// Keeps the countdown current while the panel updates.
		_counter.text = Utils.FormatLong(_discount.timeLeft);
	}
}
