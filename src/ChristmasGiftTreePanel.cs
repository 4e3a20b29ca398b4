/*
 * Popup for the gift tree. ApplyObject puts it in one of three states: a held gift to claim, an ad
 * to watch, or a gifts-left counter with a countdown that LazyUpdate refreshes. Watching an ad
 * hands Recreate to ShowAd as its callback, and claiming dismisses the panel. On dismissal the
 * tree refreshes its gift cloud.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChristmasGiftTreePanel : Panel
{
    private Text _description;
    private Text _counter;
    private Text _timer;
    private ButtonTransitionAnimator _adButton;
    private ButtonTransitionAnimator _claimButton;

    private GameObject _rewardWrapper;

    private Text _rewardCounter;
    private Image _rewardImage;

    private ChristmasGiftTree _christmasTree;

    protected override void Awake()
    {
        _description = transform.Find("Content/Description").GetComponent<Text>();
        _description.text = Utils.GetLocalized("Building.ChristmasGiftTree.Description");

        _counter = transform.Find("Content/Counter").GetComponent<Text>();
        _timer = transform.Find("Content/Timer").GetComponent<Text>();

        _adButton = transform.Find("Content/AdButton").GetComponent<ButtonTransitionAnimator>();
        _adButton.button.onClick.SetListener(WatchAd);
        _adButton.GetComponentInChildren<Text>().text = Utils.GetLocalized("City.ChristmasTree.GetGift").ToUpper();

        _claimButton = transform.Find("Content/ClaimButton").GetComponent<ButtonTransitionAnimator>();
        _claimButton.button.onClick.SetListener(ClaimReward);

        _rewardWrapper = transform.Find("Content/GiftWrapper").gameObject;
        _rewardImage = transform.Find("Content/GiftWrapper/Icon").GetComponent<Image>();
        _rewardCounter = transform.Find("Content/GiftWrapper/Count").GetComponent<Text>();

        // Tapping the gift icon claims the gift, the same as the claim button.
        _rewardImage.GetComponent<Button>().onClick.SetListener(ClaimReward);

        // Set before base.Awake, so a tap outside the panel does not close it.
        dismissOutside = false;
        base.Awake();
    }

    protected override void ApplyObject(object obj)
    {
        _christmasTree = obj as ChristmasGiftTree;

        SetTitle(_christmasTree.buildingName);

        bool adAvailable = _christmasTree.IsAdAvailable();

        ProductCount gift = _christmasTree.currentGift;
        bool hasGift = gift != null;

        // The counter view appears only when no gift is held and no ad is available. In that state
        // the claim button stays visible and only dismisses the panel, since ClaimReward skips the
        // claim when there is no gift.
        bool showCounter = gift == null && !adAvailable;

        _rewardWrapper.SetActive(!showCounter);
        _counter.gameObject.SetActive(showCounter);
        _timer.gameObject.SetActive(showCounter);

        _claimButton.gameObject.SetActive(hasGift || showCounter);
        _adButton.gameObject.SetActive(!hasGift && adAvailable);
        // The close button appears only when no gift is held and an ad can be watched, so a held
        // gift has to be closed through the claim button.
        _closeButton.gameObject.SetActive(!hasGift && adAvailable);        

        if (hasGift)
        {
            _rewardCounter.text = string.Format("+{0}", gift.count);
            // For a packed decoration the icon shows the wrapped decoration type, not the package.
            if (gift.product is PackedDecoration)
                UIController.DisplaySprite((gift.product as PackedDecoration).type, _rewardImage);
            else
                UIController.DisplaySprite(gift.type, _rewardImage);
            _claimButton.SetPulseEnabled(true);
        }
        else if (adAvailable)
        {
            _rewardCounter.text = null;
            UIController.DisplaySprite("Gift", _rewardImage);
            _adButton.SetPulseEnabled(true);
        }
        else
        {
            _claimButton.SetPulseEnabled(false);
            _counter.text = Utils.GetLocalized("City.ChristmasTree.GiftsLeft", _christmasTree.giftsLeft);
            LazyUpdate();
        }
    }

    protected override void LazyUpdate()
    {
        base.LazyUpdate();

        if (_christmasTree != null)
            _timer.text = Utils.GetLocalized("City.ChristmasTree.NextGiftIn", Utils.FormatLong(_christmasTree.timeToNextGift));
    }

    private void WatchAd()
    {
        // Recreate is passed to ShowAd as the callback, so the panel can be rebuilt from the
        // tree's new state.
        _christmasTree.ShowAd(() => Recreate());
    }

    private void ClaimReward()
    {
        if (_christmasTree.currentGift != null)
            _christmasTree.ClaimReward(_rewardImage.transform.position);

        Dismiss();
    }

    protected override void OnDismiss()
    {
        base.OnDismiss();
        // Runs the tree's RefreshVisualState so its gift cloud matches the state after the panel
        // closes.
        _christmasTree.OnFocusLost();
    }
}
