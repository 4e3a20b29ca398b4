using UnityEngine;

/// <summary>
/// Goods kept in the silo: crops and fruit. Collected ones fly to the silo.
/// </summary>
public abstract class SiloProduct : StorageProduct
{
    public override Transform GetAnimationTarget()
    {
        return GameController.siloBuilding.transform;
    }
}
