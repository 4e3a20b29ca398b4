using UnityEngine;

/// <summary>
/// Fishing gear kept in the fishing storage (lures, nets); a category of gifts and chest items.
/// </summary>
public abstract class FishingTool : Product {

    public override Transform GetAnimationTarget() {
        return GameController.fishingStorageBuilding != null ? GameController.fishingStorageBuilding.transform : null;
    }
}
