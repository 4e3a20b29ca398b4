/*
 * Registers the tractor vehicle globally when it is set up, and on an unlock during play schedules
 * a camera focus and a hint panel.
 */
using UnityEngine;

public class Tractor : VehicleBuilding, UnlockableFeature {
    protected override void SetupVehicle(MapVehicle vehicle) {
        TractorController tractorController = vehicle as TractorController;

        GameController.tractor = tractorController;
        GameController.tractor.building = this;
        GameController.tractor.AttachToInputPanel(UIController.tractorPanel);
    }

    protected override void OnObjectUnlocked(bool duringGameplay) {
        base.OnObjectUnlocked(duringGameplay);
        if (duringGameplay) {
            // Runs after the base unlock handling, delayed by 2 through UIController's Invoke.
            UIController.instance.Invoke(() => {
                CameraController.instance.FocusOnTarget(GameObject.Find("/Buildings/Tractor"));
                UIController.instance.ShowTractorHintPanel(null, true);
            }, 2);
        }
    }
}
