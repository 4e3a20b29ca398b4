using System;
using UnityEngine;

/// <summary>
/// Goods made from the catch (fillets, shrimps); the fisherman makes them and they are kept in
/// the fishing storage.
/// </summary>
public abstract class FishProduct : Product {

    public override Type GetProductOrigin() {
        return typeof(Fisherman);
    }

    public override Transform GetAnimationTarget() {
        return GameController.fishingStorageBuilding != null ? GameController.fishingStorageBuilding.transform : null;
    }
}
