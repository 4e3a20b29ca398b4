/*
 * Seasonal building that hands out one gift per rewarded ad, at most one ad per calendar day,
 * within a window of DURATION days that starts on day 1 of month 12. Each watched ad draws a
 * random gift, which is held until ClaimReward collects it. The gift pool is built when the game
 * initializes. OnClick checks the ads flag, the window, the gifts left and the network before
 * passing the click to the base class. ChristmasGiftTreePanel reads currentGift, giftsLeft and
 * timeToNextGift.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public class ChristmasGiftTree : AdBuilding
{
    private static readonly System.Type[] CATEGORIES = { typeof(FarmTool), typeof(Gems), typeof(Coins), typeof(Decoration), typeof(FishingTool) };

    private const int START_DAY = 1;
    private const int START_MONTH = 12;

    private const int END_DAY = 14;
    private const int END_MONTH = 1;

    private const int DURATION = 45;

    private int _adsWatched;
    private ProductCount _gift;

    private DateTime _startTime;
    private DateTime _endTime;

    private List<Type> _giftTypes = new List<Type>();

    protected override void Awake()
    {
        base.Awake();

        DateTime currentTime = Utils.CurrentTime();

        // In month 1 the running window began the previous year. For example, during January the
        // start is day 1 of month 12 of last year, and 45 days later is day 15 of month 1. From
        // month 2 onward the start falls in the current year.
        if (currentTime.Month <= END_MONTH)
            _startTime = new DateTime(currentTime.Year - 1, START_MONTH, START_DAY);
        else
            _startTime = new DateTime(currentTime.Year, START_MONTH, START_DAY);

        _endTime = _startTime.AddDays(DURATION);
    }

    protected override void OnGameInitialized()
    {
        base.OnGameInitialized();

        // Gift pool: all farm tools, gems, coins, shop decorations that are Plant or Miscelanous,
        // and all fishing tools. GenerateGift and ReadState both draw from it.
        var farmTools = Product.GetProductsOfType(typeof(FarmTool));
        _giftTypes.AddRange(farmTools);
        _giftTypes.Add(typeof(Gems));
        _giftTypes.Add(typeof(Coins));
        _giftTypes.AddRange(Shop.decorations.Where(t => typeof(Plant).IsAssignableFrom(t) || typeof(Miscelanous).IsAssignableFrom(t)));
        _giftTypes.AddRange(Product.GetProductsOfType(typeof(FishingTool)));

        adsEnabled = Utils.CHRISTMAS_DECORATIONS;
    }

    public override int GetFarmMinLevel()
    {
        return 5;
    }

    protected override void OnClickWhenLocked()
    {
        ShowDefaultUnlockMessage();
    }

    protected override void PlayFocusSound()
    { }

    protected override void RefreshVisualState()
    {
        if (IsAdAvailable() && isGiftTime)
            ShowCloudMessage(UIController.GetSprite("Gift"));
    }

    protected override void OnAdWatched()
    {
        base.OnAdWatched();

        _gift = GenerateGift();

        _adsWatched++;

        Events.Trigger(GameEvent.Type.AD_WATCHED, GetType());
    }

    private ProductCount GenerateGift()
    {
        Type t = null;
        // Each pass picks a random category and filters the pool to types in that category whose
        // minimum level is at most the farm level. Decorations use Shop's level table and the
        // other categories use Product's. The loop repeats until a type is drawn.
        while (t == null)
        {
            Type category = Utils.Random(CATEGORIES);

            int level = GameController.farmLevel;

            Func<Type, bool> matches;
            if (category == typeof(Decoration))
                matches = type => category.IsAssignableFrom(type) && Shop.GetMinLevel(type) <= level;
            else
                matches = type => category.IsAssignableFrom(type) && Product.GetMinLevel(type) <= level;

            t = Utils.Random(_giftTypes.Where(matches).ToList());
        }

        Product product;
        
        // Product types are instantiated directly, and decoration types are wrapped in a
        // PackedDecoration.
        if (typeof(Product).IsAssignableFrom(t))
            product = Product.FromType<Product>(t);
        else
            product = new PackedDecoration(t);            

        // Only coins get a random quantity; every other gift counts as one.
        int quantity = 1;
        if (product is Coins)
            quantity = product.GetRandomQuantity();

        return new ProductCount(product, quantity);
    }

    protected override bool IgnoreDailyLimits()
    {
        return true;
    }

    protected override int GetAdsPerSession()
    {
        return 1;
    }

    protected override float GetAdsDelayInHours()
    {
        DateTime now = Utils.CurrentTime();

        // Only the day of the month is compared. If the last ad fell on today's day, the wait runs
        // to the following midnight, so an ad at 18:00 gives 6 hours; otherwise there is no wait.
        if (now.Day == lastAdDate.Day)
        {
            DateTime midnight = lastAdDate.AddDays(1).Date;
            return (float)(midnight - lastAdDate).TotalHours;
        }
        

        return 0f;
    }

    public override Type GetPanelType()
    {
        return typeof(ChristmasGiftTreePanel);
    }

    public override string GetPanelPrefab()
    {
        return Prefabs.UI_CHRISTMAS_GIFT_TREE_PANEL;
    }

    public override bool OnClick(PointerEventData eventData)
    {
        // Checks run in order: ads disabled, window not yet started, no gifts left or window over,
        // then offline. Each one shows its own feedback and reports the click as handled.
        if (!adsEnabled)
        {
            PlayDefaultFocusAnimation();
            return true;
        }

        DateTime currentTime = Utils.CurrentTime();

        if (currentTime < _startTime)
        {
            UIController.ShowToastMessage(Utils.GetLocalized("City.ChristmasTree.NextGiftIn", Utils.FormatLong(timeToNextGift)));
            return true;
        }

        if (giftsLeft == 0 || currentTime > _endTime)
        {
            UIController.ShowToastMessage(Utils.GetLocalized("City.ChristmasTree.AllGiftsReceived"));
            return true;
        }

        if (!BackendManager.isNetworkAvailable)
        {
            UIController.instance.ShowOfflineAlert();
            return true;
        }

        return base.OnClick(eventData);
    }

    public override void OnFocusLost()
    {
        base.OnFocusLost();
        RefreshVisualState();
    }

    protected override void OnResetState()
    {
        base.OnResetState();
        _gift = null;
    }

    public override void WriteState(ES2Writer writer)
    {
        base.WriteState(writer);

        writer.Write(_adsWatched);

        // A presence flag comes before the gift, so ReadState knows whether a ProductCount
        // follows.
        writer.Write(_gift != null);
        if (_gift != null)
            writer.Write(_gift);
    }

    public override void ReadState(StateReader reader)
    {
        base.ReadState(reader);
        _adsWatched = reader.Read<int>();
        bool gift = reader.Read<bool>();
        if (gift)
        {
            _gift = reader.Read<ProductCount>();
            // A restored packed decoration is given a new random decoration type from the pool in
            // place of the saved one.
            if (_gift.product is PackedDecoration)
            {
                Type t = Utils.Random(_giftTypes.Where(type => typeof(Decoration).IsAssignableFrom(type)).ToList());
                (_gift.product as PackedDecoration).type = t;
            }
        }
        else
            _gift = null;            
    }

    public override bool IsMovable()
    {
        return false;
    }

    public void ClaimReward(Vector3 canvasPosition)
    {
        if (_gift != null)
        {
            // Storage gifts wake their storage first. The gift is cleared after collection, so a
            // second call does nothing.
            if (_gift.product is StorageProduct)
                Storage.ForType(_gift.type).AwakeForceMode();

            new Reward(_gift.WithSpecialAnimation()).Collect(canvasPosition, false, "claimReward");
            _gift = null;
        }
    }

    public int giftsLeft
    {
        get
        {
            DateTime currentTime = Utils.CurrentTime();

            if (isGiftTime)
            {
                bool watchedToday = lastAdDate.Day == currentTime.Day;

                // Whole days since the start, truncated. For example, 10.5 days in with an ad
                // watched today leaves 45 - 10 - 1 = 34.
                int days = (int)(currentTime - _startTime).TotalDays;

                return DURATION - days - (watchedToday ? 1 : 0);
            }

            return 0;
        }
    }

    public TimeSpan timeToNextGift
    {
        get
        {
            DateTime currentTime = Utils.CurrentTime();
            if (currentTime < _startTime)
                return (_startTime - currentTime);
            else if (giftsLeft == 0)
                return TimeSpan.FromDays(365);
            else
                return currentTime.AddDays(1).Date - currentTime;
        }
    }

    public bool isGiftTime
    {
        get
        {
            DateTime currentTime = Utils.CurrentTime();
            // Both ends of the window are inclusive.
            return currentTime >= _startTime && currentTime <= _endTime;
        }
    }

    public ProductCount currentGift
    {
        get { return _gift; }
    }
}
