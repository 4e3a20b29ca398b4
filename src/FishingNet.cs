using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A net set in the lake. Casting it uses one lure as bait; after FISHING_TIME seconds it holds
/// fish fillets and shrimps, shown in the net fishing finished panel and collected from there.
/// </summary>
public class FishingNet : Building {

    private const int FISHING_TIME = 3600;
    private const int MIN_CATCH = 2;
    private const int MAX_CATCH = 5;

    private DateTime _castTime = DateTime.MinValue;
    private List<ProductCount> _catch;

    public FishingNet() {}

    public override Type GetPanelType() {
        return typeof(NetFishingFinishedPanel);
    }

    public bool isCast {
        get { return _castTime != DateTime.MinValue; }
    }

    public bool isReady {
        get { return isCast && Utils.CurrentTime() >= _castTime.AddSeconds(FISHING_TIME); }
    }

    public TimeSpan timeLeft {
        get { return isCast ? _castTime.AddSeconds(FISHING_TIME) - Utils.CurrentTime() : TimeSpan.Zero; }
    }

    /// <summary>
    /// Casts the net with one lure from storage; false when already cast or none is stored.
    /// </summary>
    public bool Cast() {
        if (isCast || !new Lure().Spend(1)) {
            return false;
        }
        _castTime = Utils.CurrentTime();
        _catch = null;
        return true;
    }

    /// <summary>
    /// What the net holds once ready, drawn the first time it is asked for.
    /// </summary>
    public List<ProductCount> GetCatch() {
        if (_catch == null) {
            _catch = new List<ProductCount> {
                new ProductCount(typeof(FishFillet), UnityEngine.Random.Range(MIN_CATCH, MAX_CATCH + 1)),
                new ProductCount(typeof(Shrimp), UnityEngine.Random.Range(1, MIN_CATCH + 1))
            };
        }
        return _catch;
    }

    /// <summary>
    /// Puts the catch in storage and empties the net; false when it is not ready or the catch
    /// does not fit.
    /// </summary>
    public bool CollectCatch() {
        if (!isReady) {
            return false;
        }
        List<ProductCount> items = GetCatch();
        if (!items.TrueForAll(pc => pc.CanCollect())) {
            return false;
        }
        items.ForEach(pc => pc.Collect());
        _castTime = DateTime.MinValue;
        _catch = null;
        return true;
    }

    public override bool OnClick(PointerEventData eventData) {
        if (IsRepaired()) {
            if (isReady) {
                UIController.instance.ShowNetFishingFinishedPanel(this);
                return true;
            }
            if (!isCast && Cast()) {
                return true;
            }
        }
        return base.OnClick(eventData);
    }

    /// <summary>
    /// Building data, then the cast time, in the order ReadState reads them.
    /// </summary>
    public override void WriteState(ES2Writer writer) {
        base.WriteState(writer);
        writer.Write(_castTime.Ticks);
    }

    public override void ReadState(StateReader reader) {
        base.ReadState(reader);
        _castTime = new DateTime(reader.Read<long>());
        _catch = null;
    }
}
