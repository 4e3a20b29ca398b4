/*
 * Runs in-app purchase sales on top of the timed event controller. It fetches the current sale
 * from the backend, shows the sale button, and shows the sale panel after a delay once a sale
 * starts. It saves the last refresh time with its state. CanShowSales returns false, so Initialize
 * only calls back, and the listener for farm levels registered after loading stays registered
 * until a level-up finds sales allowed.
 */
using System;
using UnityEngine;

public class IAPSaleManager : TimedEventController, SerializableObject {
    private DateTime _lastRefreshTime;

    protected override void Awake() {
        GameSerializer.RegisterController(this, false);
        base.Awake();
    }

    protected override void OnGameLoaded() {
        base.OnGameLoaded();
        if (!CanShowSales()) {
            Events.Register(OnNewLevel, GameEvent.Type.FARM_LEVEL);
        }
    }

    public override void Initialize(Action callback) {
        if (!CanShowSales()) {
            callback();
        } else {
            base.Initialize(callback);
        }
    }

    protected override int GetCacheTime() {
        // 86400 is the number of seconds in one day.
        return 86400;
    }

    private void OnApplicationPause(bool pause) {
        // On resume it refreshes only when sales are allowed and the current player is the local
        // one.
        if (!pause && CanShowSales() && GameController.playerManager.IsCurrentPlayerMe()) {
            Refresh();
        }
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        Events.Unregister(OnNewLevel, GameEvent.Type.FARM_LEVEL);
    }

    private void OnNewLevel(GameEvent ev) {
        if (CanShowSales()) {
            Initialize(() => { });
            // Unregistering after the first successful initialize keeps later level-ups from
            // initializing again.
            Events.Unregister(OnNewLevel, GameEvent.Type.FARM_LEVEL);
        }
    }

    public bool CanShowSales() {
        return false;
    }

    protected override void OnEventStillActive(TimedEvent ev) {
        // The button argument is true while the event has not been shown yet.
        UIController.instance.ShowIAPSaleButton(!ev.shown);
    }

    protected override void OnEventStarted(TimedEvent ev) {
        OnEventStillActive(ev);
        // The event is cast with as, so an event that is not an IAPDiscount passes null, and
        // BeginSale does not use its argument.
        BeginSale(ev as IAPDiscount);
    }

    protected override void OnEventExpired(TimedEvent ev) {}

    private void BeginSale(IAPDiscount discount) {
        // The panel reads activeSale when the delay ends, not the event that started the sale.
        Invoke(ShowPanel, Values.SHOW_PANEL_ON_START_DELAY);
    }

    private void ShowPanel() {
        UIController.instance.ShowIapSalePanel(activeSale);
    }

    protected override void FindNextEvent(Action<TimedEvent> callback) {
        Backend.instance.GetCurrentSale(data => {
            // The refresh time is recorded only when the backend answers, just before the new sale
            // goes to the callback.
            _lastRefreshTime = Utils.CurrentTime();
            callback(new IAPSale(data));
        });
    }

    protected override void OnResetState() {
        base.OnResetState();
        UIController.instance.HideIAPSaleButton();
    }

    public override void WriteState(ES2Writer writer) {
        base.WriteState(writer);
        writer.Write(_lastRefreshTime.Ticks);
    }

    public override void ReadState(StateReader reader) {
        base.ReadState(reader);
        // The time is stored as ticks and rebuilt with the DateTime(long) constructor, read after
        // the base state just as it was written.
        _lastRefreshTime = new DateTime(reader.Read<long>());
    }

    protected override TimedEvent Deserialize(StateReader reader, Type type) {
        return new IAPSale(reader);
    }

    public bool IsOnSale(string iapId) {
        return isSaleActive && activeSale.IsOnSale(iapId);
    }

    public bool isSaleActive {
        // A sale is active only when an event exists and has started, so before that activeSale is
        // null and IsOnSale returns false.
        get { return isEventActive && currentEvent.started; }
    }

    public IAPSale activeSale {
        get { return isSaleActive ? currentEvent as IAPSale : null; }
    }
}
