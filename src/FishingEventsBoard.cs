/*
 * Building that gives access to fishing events. It unlocks once the boat is repaired, takes its
 * level requirement from the boat, and explains why when it is clicked while locked.
 */
using UnityEngine;

public class FishingEventsBoard : EventsBoard {
    
    public FishingEventsBoard() : base() {}

    public override int GetFarmMinLevel() {
        // Uses the boat's level requirement, so both stay in step.
        return GameController.boat.GetFarmMinLevel();
    }


    public override bool IsUnlocked() {
        // Unlocking depends only on the boat being repaired, not on the farm level.
        return GameController.boat.IsRepaired();
    }

    protected override GameEvent.Type[] GetUnlockCheckEvents() {
        // The unlock state is checked again whenever a building repair event fires.
        return new [] { GameEvent.Type.REPAIR_BUILDING };
    }

    protected override void OnClickWhenLocked() {
        // A too-low farm level takes priority and shows the level message. Otherwise the player is
        // told to repair the boat.
        if (GameController.farmLevel < GetFarmMinLevel()) {
            UIController.ShowToastMessage(Utils.GetLocalized("UI.BuildingUnlocksAtLevel", 
                Utils.GetLocalized("Building.FishingEventsBoard"), GetFarmMinLevel()));
			return;
        } else {
			UIController.ShowToastMessage(Utils.GetLocalized("UI.RepairBoatFirst"));
		}
    }
}
