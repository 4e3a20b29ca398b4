using UnityEngine;

/// <summary>
/// Goods kept in the barn: animal products, processed goods and tools. Collected ones fly to the
/// barn.
/// </summary>
public abstract class BarnProduct : StorageProduct
{
    public override Transform GetAnimationTarget()
    {
        return GameController.barnBuilding.transform;
    }
}
