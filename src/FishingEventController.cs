/*
 * Runs the weekly fishing competition on top of the generic global event controller. It fetches
 * the next event from the backend and wraps it in a FishingEvent, uses FishingEventStrategy to
 * handle gameplay, restores FishingEvent from saved state, and works out the start date from a
 * configured weekday.
 */
using System;
using UnityEngine;

public class FishingEventController : GlobalEventController {
    
    public FishingEventController() { }

    protected override void FindNextEvent(System.Action<TimedEvent> callback) {
        Backend.instance.GetFishingEvent((data) => {
            // When the backend has no event, the callback receives null.
            callback(data != null ? new FishingEvent(data) : null);
        });
    }
    
    protected override EventControllerStrategy CreateControllerStrategy(TimedEvent e) {
        return new FishingEventStrategy();
    }

    protected override TimedEvent Deserialize(StateReader reader, Type type) {
        // Only FishingEvent is restored here, and every other type goes to the base deserializer.
        if(type.Equals(typeof(FishingEvent))) {
            return new FishingEvent(reader);
        }
        return base.Deserialize(reader, type);
    }
    
    public override EventsBoard GetEventsBoard() {
        return GameController.fishingEventsBoard;
    }

    public override DateTime nextEventStartTime {
        get {
            // The configured int is cast directly to DayOfWeek, where 0 is Sunday.
            DayOfWeek startingDay = (DayOfWeek) Params.GetGeneralGameParam<int>("FISHING_EVENT_START_DAY");
            return GetNextEventDate(startingDay); 
        }
    }
    
    protected override void OnResetState() {
        base.OnResetState();
        // Clears the initialized flag so the controller sets itself up again after a reset.
        _initialized = false;
    }
}
