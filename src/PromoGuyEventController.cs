using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Runs the promo guy's weekly promotions from the PromoGuy sheet: the chest promotion starts on
/// PROMO_CHESTS_DAY_START and the decoration promotion (ids starting "decorations_") on
/// PROMO_DECOR_DAY_START, both at EVENT_START_HOUR, each lasting its DURATION hours (the shipped
/// 72 and 96 hours cover the week). While one runs, the promo guy stands at his stand.
/// </summary>
public class PromoGuyEventController : TimedEventController, SerializableObject {

    public const int EVENT_START_HOUR = 10;
    public const DayOfWeek PROMO_CHESTS_DAY_START = DayOfWeek.Monday;
    public const DayOfWeek PROMO_DECOR_DAY_START = DayOfWeek.Thursday;

    protected override void Awake() {
        GameSerializer.RegisterController(this, false);
        base.Awake();
    }

    /// <summary>
    /// The promotions come from the loaded sheets, so there is nothing to fetch: once the game is
    /// loaded the running promotion (if any) is picked up.
    /// </summary>
    protected override void OnGamePostLoad() {
        base.OnGamePostLoad();
        Initialize(() => { });
    }

    /// <summary>
    /// The promotions are local data, so they are looked up again on every refresh.
    /// </summary>
    protected override int GetCacheTime() {
        return 0;
    }

    /// <summary>
    /// The promotion of the sheet that runs now, or null between promotions.
    /// </summary>
    protected override void FindNextEvent(Action<TimedEvent> callback) {
        PromoGuyEvent running = GameController.parameters.GetSheet("PromoGuy").Values
            .Select(row => new PromoGuyEvent((Dictionary<string, object>)row))
            .FirstOrDefault(e => e.isOngoing);
        callback(running);
    }

    protected override void OnEventStarted(TimedEvent ev) {
        OnEventStillActive(ev);
    }

    protected override void OnEventStillActive(TimedEvent ev) {
        GameController.promoGuyStand.SetPromoGuyPresent(true);
    }

    protected override void OnEventExpired(TimedEvent ev) {
        GameController.promoGuyStand.SetPromoGuyPresent(false);
    }

    protected override TimedEvent Deserialize(StateReader reader, Type type) {
        return new PromoGuyEvent(reader);
    }

    /// <summary>
    /// The promotion running now, or null.
    /// </summary>
    public PromoGuyEvent activePromo {
        get { return isEventActive && currentEvent.isOngoing ? currentEvent as PromoGuyEvent : null; }
    }
}
