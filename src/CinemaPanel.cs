/*
 * Cinema popup. A ticket offers coins for watching a rewarded ad, and a progress bar shows ads
 * watched against the Cinema's bonus threshold. Tapping the ticket hides it, opens the curtains
 * and then shows the ad, each step after a fixed delay. On success the curtains close, the coin
 * reward chosen earlier is collected and the panel dismisses. LazyUpdate polls ad availability and
 * switches the ticket between a countdown and an active state.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

/// <summary>
/// Panel that render's cinema UI, where displaying ad progress and "play ad" button
/// </summary>
public class CinemaPanel : Panel
{
    Cinema _cinema;
    Image _adImage;
    Transform _rightCurtain;
    Transform _leftCurtain;
    Animator _rightCurtainAnimator;
    Animator _leftCurtainAnimator;

    Image _ticket;
    /// <summary>
    /// Stops a second tap from starting the ad sequence again. ApplyObject sets it back to true.
    /// </summary>
    bool _ticketReady = false;
    Animator _ticketAnimator;
    GameObject _ticketAvailable;
    GameObject _ticketUnavailable;
    Text _ticketUnavailableText;

    Text _description;
    ProgressBar _adsProgressBar; //group completion progress
    public Button _watchAdButton;

    Text _rewardText;
    /// <summary>
    /// Set in RefreshTicket when an ad is available and collected in SuccessCallback, so the coins
    /// shown on the ticket are the coins paid.
    /// </summary>
    Reward _adReward;
    string _nextTicketInString;
    string _timerText;

    protected override void Awake()
    {
        base.Awake();
        _adImage = transform.Find("Wrapper/CurtainPanel/AdImage").GetComponent<Image>();
        _rightCurtain = transform.Find("Wrapper/CurtainPanel/CurtainRight");
        _leftCurtain = transform.Find("Wrapper/CurtainPanel/CurtainLeft");
        _rightCurtainAnimator = _rightCurtain.GetComponent<Animator>();
        _leftCurtainAnimator = _leftCurtain.GetComponent<Animator>();

        _ticket = transform.Find("Wrapper/Ticket").GetComponent<Image>();
        _ticketAnimator = _ticket.GetComponent<Animator>();
        _ticketAvailable = transform.Find("Wrapper/Ticket/TicketAvailable").gameObject;
        _ticketAvailable.transform.Find("Reward").GetComponent<Text>().text = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Reward");
        _ticketUnavailable = transform.Find("Wrapper/Ticket/TicketUnavailable").gameObject;
        _ticketUnavailableText = _ticketUnavailable.transform.Find("Text").GetComponent<Text>();

        _adsProgressBar = transform.Find("Wrapper/BonusRewardPanel/ProgressBar").GetComponent<ProgressBar>();
        _adsProgressBar.SetFormatter(new ProgressBar.SlashFormatter(_adsProgressBar));

        _description = transform.Find("Wrapper/BonusRewardPanel/Description").GetComponent<Text>();
        _watchAdButton = _ticketAvailable.transform.Find("WatchButton").GetComponent<Button>();
        _watchAdButton.onClick.AddListener(() => HideTicketAndWatchAd());

        _rewardText = _ticketAvailable.transform.Find("RewardText").GetComponent<Text>();

        _nextTicketInString = SmartLocalization.LanguageManager.Instance.GetTextValue("Panel.CinemaPanel.NextTicketIn");
    }

    protected override void ApplyObject(object obj)
    {
        _cinema = (Cinema)obj;

        _adImage.gameObject.SetActive(false);

        // The description and the bar's maximum both use the Cinema's ads-per-bonus value, so the
        // bar reads watched over needed.
        _description.text = string.Format(SmartLocalization.LanguageManager.Instance.GetTextValue("Panel.CinemaPanel.Description"), _cinema.adsForReward);

        _adsProgressBar.maxValue = _cinema.adsForReward;

        RefreshAdsProgressBar();


        _ticketReady = true;
        _ticketAnimator.Play("ShowMIDDLE");
        _rightCurtainAnimator.Play("CurtainRightIdle");
        _leftCurtainAnimator.Play("CurtainLeftIdle");


        bool rewardedAdAvailable = _cinema.IsAdAvailable();
        RefreshTicket(rewardedAdAvailable);

        SetTitle(Utils.GetLocalized("Building.Cinema"));
    }

    private void RefreshTicket(bool rewardedAdAvailable)
    {
        _ticketAvailable.SetActive(rewardedAdAvailable);
        // Visible face, pulse and interactability all follow availability together. When
        // unavailable, the ticket is tinted grey.
        _watchAdButton.GetComponent<ButtonTransitionAnimator>().SetPulseEnabled(rewardedAdAvailable);
        _ticketUnavailable.SetActive(!rewardedAdAvailable);
        _watchAdButton.interactable = rewardedAdAvailable;

        if (rewardedAdAvailable)
        {
            _ticket.color = new Color(1, 1, 1);
            // The reward is recomputed on each refresh, so the amount uses the farm level at the
            // moment the ticket becomes available.
            _adReward = GetWatchAdReward();
            _rewardText.text = _adReward.Count<Coins>().ToString();
        }
        else
            _ticket.color = new Color(0.5f, 0.5f, 0.5f);
    }

    private void HideTicketAndWatchAd()
    {
        if (_ticketReady)
        {
            _ticketReady = false;
            _ticketAnimator.Play("HideMIDDLE");
            // The 0.4 s delay lets the hide animation play. WatchAd then opens the curtains and
            // waits another 1.5 s before asking the Cinema to show the ad.
            Invoke(() => WatchAd(), 0.4f); //call it delayed
        }
    }

    private void WatchAd()
    {
        _adImage.gameObject.SetActive(true);
        _rightCurtainAnimator.Play("CurtainRightAnimation");
        _leftCurtainAnimator.Play("CurtainLeftAnimation");

        Invoke(() => { _cinema.ShowAd(SuccessCallback); }, 1.5f);
    }

    private void SuccessCallback()
    {
        _rightCurtainAnimator.Play("CurtainRightIdle");
        _leftCurtainAnimator.Play("CurtainLeftIdle");
        RefreshAdsProgressBar();

        // Only the first item of the reward is logged; GetWatchAdReward builds a reward that holds
        // only coins.
        MyGameAnalytics.LogResourceGet(_adReward.items[0], MyGameAnalytics.RESOURCE_FLOW_WAY.Cinema);
        _adReward.Collect();

        Events.Trigger(GameEvent.Type.WATCH_MOVIE, _cinema.GetType());

        Dismiss();
    }

    private Reward GetWatchAdReward()
    {
        // Coins grow linearly with farm level: a parameter of 10 at level 7 gives 70.
        int adReward = Params.GetGeneralGameParam<int>("CINEMA_WATCH_AD_REWARD_PER_LEVEL") * GameController.farmLevel;

        return new Reward().SetCoins(adReward);
    }

    protected override void LazyUpdate()
    {
        base.LazyUpdate();

        RefreshTicketTimerText();
    }

    private void RefreshTicketTimerText()
    {
        bool rewardedAdAvailable = AdManager.instance.IsRewardedAdAvailable();

        // There are three cases. With no rewarded ad available, a no-ads text is shown. With an ad
        // available but the Cinema's wait since lastAdDate not over, a countdown is shown.
        // Otherwise the ticket switches back to available, which also recomputes the reward.
        if (!rewardedAdAvailable)
            _ticketUnavailableText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.NoAds");
        else if (!AdManager.IsRewardedAdAvailableForTime(_cinema.lastAdDate))
        {
            _timerText = string.Format("{0}: {1}", _nextTicketInString, Utils.FormatTime(System.Convert.ToInt64(AdManager.GetTimeToNextAd(_cinema.lastAdDate).TotalSeconds)));
            _ticketUnavailableText.text = _timerText;
        }
        else
            RefreshTicket(true);
    }

    private void RefreshAdsProgressBar()
    {
        _adsProgressBar.SetProgress(_cinema.adsWatched);
    }
}
