/*
 * Schedules special offers as IAPDiscount timed events. FindNextEvent picks an offer for the
 * current farm level and starts it a configured number of hours after the later of the base
 * class's last event end and the last offer end. Starting an offer shows its panel after a delay.
 * Expiry, or buying the offered item, records the end date. Level-ups and IAP purchases trigger
 * Refresh, and the last offer date and purchased ids are saved through GameSerializer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using InventoryItem = StoreInventory.PurchaseInformation;

/// <summary>
/// Controls all the special and limited time offers.
/// </summary>
public class TimeLimitedOffersManager : TimedEventController, SerializableObject {
    /// <summary>
    /// MinValue means no offer has ended yet, so _lastEventEndTime falls back to the base class's
    /// value.
    /// </summary>
    private DateTime _lastOfferDate = DateTime.MinValue; // always start from zero!
    private HashSet<string> _purchasedOffers = new HashSet<string>();

    protected override void Awake() {
        // Register this controller to the game serializer
        GameSerializer.RegisterController(this, false);

        base.Awake();

        Events.Register(OnNewLevel, GameEvent.Type.FARM_LEVEL);
        Events.Register(OnIAPPurchased, GameEvent.Type.IAP_PURCHASED);
    }

    protected override int GetCacheTime() {
        return 0;
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        Events.Unregister(OnNewLevel, GameEvent.Type.FARM_LEVEL);
        Events.Unregister(OnIAPPurchased, GameEvent.Type.IAP_PURCHASED);
    }

    private void OnNewLevel(GameEvent ev) {
        Refresh();
    }

    #region State management

    //-------- State Management --------------

    protected override void OnEventStillActive(TimedEvent ev) {
        IAPDiscount discount = ev as IAPDiscount;

        // The discount's item is refreshed only while store purchasing is available.
        if (GameController.store.purchasingAvailable) {
            discount.UpdateItem();
        }
        
        // The HUD button stays visible only until the offer has been shown.
        UIController.instance.ShowTimeLimitedOfferButton(!ev.shown);
    }

    protected override void OnEventStarted(TimedEvent ev) {
        // A starting event gets the same HUD update as an active one, then its panel is scheduled.
        OnEventStillActive(ev);
        BeginSale(ev as IAPDiscount);
    }

    protected override void OnEventExpired(TimedEvent ev) {
        EndSale(ev as IAPDiscount);
    }

    private void BeginSale(IAPDiscount discount) {
        Invoke(() => ShowPanel(discount), Values.SHOW_PANEL_ON_START_DELAY);
    }

    private void ShowPanel(IAPDiscount discount) {
        UIController.instance.ShowTimeLimitedOfferPanel(discount, OnPanelNotificationClosed);
    }

    private void EndSale(IAPDiscount discount) {
        if (discount != null) {
            // Recording the end date makes the next offer's delay count from here, even when the
            // base class's own end time is earlier.
            _lastOfferDate = discount.endDate;
        }
    }
    #endregion

    private void OnIAPPurchased(GameEvent ev) {
        VirtualItem i = ev.GetObject<InventoryItem>().item;
        IAPDiscount activeDiscount = this.activeDiscount;

        // Only a purchase of the exact item on offer ends the discount early; its id is kept in
        // the purchased set.
        if (activeDiscount != null && activeDiscount.item.id.Equals(i.id)) {
            _purchasedOffers.Add(activeDiscount.id);
            activeDiscount.End();
            EndSale(activeDiscount);
            Refresh();
        }
    }

    protected override void FindNextEvent(Action<TimedEvent> callback) {
        if (!GameController.store.purchasingAvailable) {
            // With store purchasing unavailable, the callback receives null and no offer is
            // scheduled.
            callback(null);
            return;
        }
        
        int delay = Params.GetGeneralGameParam<int>("SPECIAL_OFFER_DELAY_IN_HOURS");
        int duration = Params.GetGeneralGameParam<int>("SPECIAL_OFFER_DURATION");

        IAPDiscount newDiscount = null;
        
        int level = GameController.farmLevel;

        VirtualItem i = GameController.store.SelectSpecialOffer(level);
        
        if (i != null) {
            // With a 24-hour delay and a last end of 10:00 on day 1, the offer starts at 10:00 on
            // day 2; if that moment has already passed, it starts now.
            DateTime startDate = _lastEventEndTime.AddHours(delay);
            DateTime current = Utils.CurrentTime();
            if (startDate < current) { 
                startDate = current;
            }

            newDiscount = new IAPDiscount(i, startDate, duration);
        }

        callback(newDiscount);
    }

    protected override void OnResetState() {
        base.OnResetState();
        UIController.instance.HideTimeLimitedOfferButton();
    }

    //-------- State Management --------------
    public override void WriteState(ES2Writer writer) {
        base.WriteState(writer);
        // Layout is ticks, then the id count, then each id; ReadState reads back in the same
        // order.
        writer.Write(_lastOfferDate.Ticks);

        writer.Write(_purchasedOffers.Count);
        foreach (string id in _purchasedOffers) {
            writer.Write(id);
        }
    }

    public override void ReadState(StateReader reader) {
        base.ReadState(reader);

        // Fields are read in WriteState's order, with MinValue ticks, 0 and null as the fallbacks
        // passed to ReadAfterVersion.
        _lastOfferDate = new DateTime(reader.ReadAfterVersion(107, DateTime.MinValue.Ticks));

        _purchasedOffers.Clear();
        int count = reader.ReadAfterVersion(107, 0);
        for (int i = 0; i < count; i++) {
            _purchasedOffers.Add(reader.ReadAfterVersion(107, (string)null));
        }
        // States older than version 1017 have their purchased ids discarded even after reading
        // them.
        if (reader.stateVersion < 1017) {
            _purchasedOffers.Clear();
        }
    }
    //-------- State Management --------------

    protected override TimedEvent Deserialize(StateReader reader, Type type) {
        return new IAPDiscount(reader);
    }

    protected override DateTime _lastEventEndTime {
        get {
            DateTime eventEndTime = base._lastEventEndTime;
            // Returns the later of the base end time and the last offer end, so either one can
            // delay the next offer.
            return eventEndTime < _lastOfferDate? _lastOfferDate: eventEndTime;
        }
    }
    
    /// <summary>
    /// A current event is not enough; it must also have started.
    /// </summary>
    public bool isDiscountActive => isEventActive && currentEvent.started;

    /// <summary>
    /// Null when no discount has started, so callers such as OnIAPPurchased must check for null.
    /// </summary>
    public IAPDiscount activeDiscount => !isDiscountActive ? null : currentEvent as IAPDiscount;
}
