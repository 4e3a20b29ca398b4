using UnityEngine;
using UnityEngine.UI;

public class CurrencyShopPanel : TabbedPanel, BackendObserver {
    public const int TAB_SPECIAL_OFFER = 0;
    public const int TAB_GEMS = 1;
    public const int TAB_COINS_CHESTS = 2;

    private static string[] TABS = {
		Prefabs.UI_IAPS_ADDITIONAL_VIEW,
		Prefabs.UI_IAPS_ADDITIONAL_VIEW,
		Prefabs.UI_IAPS_ADDITIONAL_VIEW
	};

    private GameObject _loading;
    private Text _loadingText;

    private bool _shownByUser;

    protected override void Awake() {
        base.Awake();
        _loading = transform.Find("Wrapper/Wrapper/Loading").gameObject;
        _loadingText = _loading.GetComponentInChildren<Text>();
        _loadingText.text = Utils.GetLocalized("UI.PleaseWait");
        GameController.store.purchaseCallback += OnPurchaseResult;
    }

    public CurrencyShopPanel SetFromUser(bool shownByUser) {
        _shownByUser = shownByUser;
        return this;
    }

    protected override void ApplyObject(object obj) {
        SetTitle(Utils.GetLocalized("Panel.IAP.Title"));

        int nextTab = (int)obj;
        if (nextTab < 0) {
            nextTab = currentTab;
        }

        if (nextTab < 0) {
            nextTab = TAB_SPECIAL_OFFER;
        }

        BackendManager.instance.UnregisterCallbacks(this);
        BackendManager.instance.RegisterCallbacks(this, false);

        if (nextTab == TAB_SPECIAL_OFFER || nextTab == TAB_GEMS) {
#if UNITY_ANDROID&&!UNITY_EDITOR
            // Show VIdeo usage Ads
            MelvoNorCall.GetInstance().showads("shopgem", "CurrencyShopPanel ApplyObject num:" + nextTab.ToString());
#endif
        }

        if (nextTab == currentTab) {
            Refresh(obj);
        } else {
            ShowTab(nextTab);
        }
    }

    protected override void OnContentViewShown(View view) {
        base.OnContentViewShown(view);

        if (currentTab < TAB_COINS_CHESTS && !GameController.store.purchasingAvailable && view is MessageView) {
            (view as MessageView).SetText(BackendManager.instance.offlineReasonText);
        }
    }

    protected override void OnDismiss() {
        base.OnDismiss();
        _shownByUser = false;
        BackendManager.instance.UnregisterCallbacks(this);
    }

    private void OnDestroy() {
        GameController.store.purchaseCallback -= OnPurchaseResult;
    }

    private void OnPurchaseResult(string id) {
        ShowLoading(false);
        Dismiss();
    }

    public void BuyItem(VirtualItem item) {
        ShowLoading(true);
        GameController.store.Purchase(item);
    }

    public void ShowLoading(bool show) {
        _loading.SetActive(show);
        _contentPanel.gameObject.SetActive(!show);
    }

    protected override object GetObjectForTab(int tabIndex) {
        return this;
    }

    protected override string GetContentPrefab(int tabIndex) {
        if (tabIndex < TAB_COINS_CHESTS && !GameController.store.purchasingAvailable) {
            return Prefabs.UI_IAPS_ADDITIONAL_VIEW;
        }
        return TABS[tabIndex]; 
    }

    public void OnBackendAvailable() {
        Refresh();
    }

    public void OnBackendUnreachable() {
        Refresh();
    }

    protected override bool DismissOnCameraMove() {
        return false;
    }

    public override bool IsInterruptingPanel() {
        return !_shownByUser;
    }
}
