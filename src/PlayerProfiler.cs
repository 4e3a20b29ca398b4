/*
 * Ranks the player into spend levels and picks special offers priced to match that level.
 * UpdatePriceLevels turns a maximum price into five thresholds and sorts the offer list from
 * SetOffers into one bucket per level, so SetOffers must come first. SelectSpecialOffer then picks
 * a level from purchase history and recent offers, filters that bucket, and ranks it by demand
 * score. OnPurchase raises the best-purchase and total-spend levels, and WriteState and ReadState
 * persist that history in a fixed field order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayerProfiler : SerializableObject
{
    /// <summary>
    /// Levels are ordered, and each value's integer doubles as the index into _levelThresholds and
    /// _levelOffers.
    /// </summary>
    public enum SpendLevel
    {
        Nothing,
        Beginner,
        Spender,
        Generous,
        Spendthrift,
        Whale
    }

    List<VirtualItem> _allOffers = new List<VirtualItem>();
    float[] _levelThresholds = new float[6];
    /// <summary>
    /// One offer bucket per level; the entries stay null until UpdatePriceLevels runs, and
    /// SelectSpecialOffer treats a null first bucket as not set up.
    /// </summary>
    List<VirtualItem>[] _levelOffers = new List<VirtualItem>[6];
    /// <summary>
    /// Levels of offers already shown; SelectPriceLevel counts repeats here to rotate between
    /// levels.
    /// </summary>
    List<SpendLevel> _recentOfferLevels = new List<SpendLevel>();
    SpendLevel _totalSpendLevel;
    SpendLevel _bestPurchaseLevel;
    int _offerCount;
    int _purchaseCount;
    float _totalSpent;
    IAPDemandAnalyzer _demandAnalyzer = new IAPDemandAnalyzer();
    int _greedLevel;
    bool _multipleOccurancesPerLevel = true;

    public void SetOffers(List<VirtualItem> specialOffers)
    {
        _allOffers = specialOffers;
    }

    void UpdateParams()
    {
        _multipleOccurancesPerLevel = Params.GetGeneralGameParam<bool>("SPECIAL_OFFER_MULTIPLE_OCCURANCES_PER_LEVEL");
        _greedLevel = Params.GetGeneralGameParam<int>("SPECIAL_OFFER_GREED_LEVEL");
    }

    public void UpdatePriceLevels(float maximumPrice)
    {
        // Thresholds are set before the offer check, so they change even when this call then
        // throws.
        InitLevelThresholds(maximumPrice);

        if (_allOffers == null || _allOffers.Count == 0) {
            throw new InvalidOperationException("PlayerProfiler not initialized with offer list");
        }

        for (int i = 0; i < _levelOffers.Length; i++) {
            _levelOffers[i] = new List<VirtualItem>();
        }

        foreach (var item in _allOffers) {
            var priceLevel = DetermineSpendLevelFromAmount(item.price);
            // Nothing covers a price of 0 and any price above the maximum, so those offers go into
            // no bucket.
            if (priceLevel == SpendLevel.Nothing) {
                continue;
            }

            _levelOffers[(int)priceLevel].Add(item);
        }

        UpdateParams();
    }

    void InitLevelThresholds(float maximumPrice)
    {
        // For a maximum of 100 the thresholds are 0, 5, 10, 20, 50 and 100.
        _levelThresholds[0] = 0;
        _levelThresholds[1] = maximumPrice * 0.05f;
        _levelThresholds[2] = maximumPrice * 0.1f;
        _levelThresholds[3] = maximumPrice * 0.2f;
        _levelThresholds[4] = maximumPrice * 0.5f;
        _levelThresholds[5] = maximumPrice;
    }

    public VirtualItem SelectSpecialOffer(int farmLevel)
    {
        if (_allOffers.Count == 0 || _levelOffers[0] == null) {
            return null;
        }

        _offerCount++;

        var priceLevel = SelectPriceLevel();
        var churn = Params.GetGeneralGameParam<bool>("CHURN") || GameController.instance.IsLongAbsence();
        // Promo variants show only while churn holds, and regular offers only while it doesn't.
        var levelOffers = _levelOffers[(int)priceLevel].Where(item => item.CanAppear() && item.IsPromo() == churn).ToList();

        if (levelOffers.Count == 0) {
            return null;
        }

        _demandAnalyzer.Recalculate();
        var scores = levelOffers.Select(item => {
            var score = _demandAnalyzer.GetDemandScore(item);
            return new Pair<float, VirtualItem>(score, item);
        }).ToList();

        // Negating the comparison sorts the highest demand score first.
        scores.Sort((r, l) => -r.value1.CompareTo(l.value1));
        var offer = Utils.Random(scores, 2).value2;
        return offer;
    }

    int GetBonus(VirtualItem item)
    {
        return Utils.RoundOff(Mathf.RoundToInt(item.realValuePrice / item.price * 100), 10);
    }

    /// <summary>
    /// Starts at the highest allowed level and steps down past levels already shown too often,
    /// allowing one more repeat at each step down when multiple occurrences are on.
    /// </summary>
    SpendLevel SelectPriceLevel()
    {
        var couldSpend = Params.GetGeneralGameParam<bool>("COULD_SPEND");
        var notSpend = Params.GetGeneralGameParam<bool>("NOT_SPEND");
        var noMinOfferLimit = Params.GetGeneralGameParam<bool>("NO_MIN_OFFER_LIMIT");
        // The floor is the best single purchase level unless a flag removes it or nothing has been
        // bought.
        var minAllowedLevel = (notSpend || noMinOfferLimit) ? SpendLevel.Beginner :  _bestPurchaseLevel != SpendLevel.Nothing ? _bestPurchaseLevel : SpendLevel.Beginner;
        
        var lvlGreedBonus = couldSpend ? 1 : 0;
        // With a Beginner total, COULD_SPEND set and greed 0, the ceiling is 1+1+1+0 = 3
        // (Generous), clamped to between the total level and Whale.
        var maxAllowedLevel = (SpendLevel)Mathf.Clamp((int)_totalSpendLevel + lvlGreedBonus + 1 + _greedLevel, (int)_totalSpendLevel, (int)SpendLevel.Whale);
        var desiredLevel = maxAllowedLevel;
        var maxO = 1;
        // With ceiling 3, floor 1 and history [3], level 3 is full, so 2 is tried with a limit of
        // 2 and chosen. If the floor exceeds the ceiling, the loop is skipped and the ceiling is
        // used.
        while (desiredLevel >= minAllowedLevel) {
            var levelCount = _recentOfferLevels.Where(l => l == desiredLevel).Count();
            if (levelCount < maxO) {
                break;
            }

            if (desiredLevel == minAllowedLevel) {
                // Every level down to the floor is full, so history restarts and the next pass
                // picks the ceiling.
                _recentOfferLevels.Clear();
                desiredLevel = maxAllowedLevel;
                maxO = 1;
            } else {
                desiredLevel--;
                if (_multipleOccurancesPerLevel) {
                    maxO++;
                }
            }
        }

        _recentOfferLevels.Add(desiredLevel);

        return desiredLevel;
    }

    public void OnPurchase(VirtualItem item)
    {
        _purchaseCount++;
        _totalSpent += item.price;

        var purchaseLevel = DetermineSpendLevelFromAmount(item.price);
        if (purchaseLevel > _bestPurchaseLevel) {
            _bestPurchaseLevel = purchaseLevel;
        }

        // The total-spend level only rises. Rising resets _offerCount, and a total above the
        // maximum maps to Nothing and so never raises it.
        var resetLevel = DetermineSpendLevelFromAmount(_totalSpent);
        if (resetLevel > _totalSpendLevel) {
            _totalSpendLevel = resetLevel;
            _offerCount = 0;
        }
    }

    /// <summary>
    /// Returns the first level whose threshold is at or above the amount. With a maximum of 100, an
    /// amount of 8 gives Spender and 150 gives Nothing.
    /// </summary>
    SpendLevel DetermineSpendLevelFromAmount(float amount)
    {
        var level = SpendLevel.Nothing;
        for (var i = 0; i < _levelThresholds.Length; i++) {
            if (amount <= _levelThresholds[i]) {
                level = (SpendLevel)i;
                break;
            }
        }
        return level;
    }
    
    /// <summary>
    /// ReadState must read these fields in exactly this order.
    /// </summary>
    public void WriteState(ES2Writer writer)
    {
        writer.Write((int)_totalSpendLevel);
        writer.Write((int)_bestPurchaseLevel);

        writer.Write(_recentOfferLevels.Count);
        for (var i = 0; i < _recentOfferLevels.Count; i++) {
            writer.Write((int)_recentOfferLevels[i]);
        }

        writer.Write(_offerCount);
        writer.Write(_purchaseCount);
        writer.Write(_totalSpent);
    }

    public void ReadState(StateReader reader)
    {
        _totalSpendLevel = (SpendLevel)reader.Read<int>();
        _bestPurchaseLevel = (SpendLevel)reader.Read<int>();

        _recentOfferLevels.Clear();
        var offerCount = reader.Read<int>();
        for (var i = 0; i < offerCount; i++) {
            _recentOfferLevels.Add((SpendLevel)reader.Read<int>());
        }
        // A history longer than 100 entries is dropped.
        if (_recentOfferLevels.Count > 100) {
            _recentOfferLevels.Clear();
        }

        _offerCount = reader.Read<int>();
        _purchaseCount = reader.Read<int>();
        _totalSpent = reader.Read<float>();
    }
}
