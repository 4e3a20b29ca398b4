using UnityEngine;

/// <summary>
/// A better lure: it draws higher quality fish and, with the chance given by its BONUS_CHANCE
/// column of the Products sheet, brings up a few coins with the catch.
/// </summary>
public class PurpleLure : Lure {

    private const int BONUS_COINS_MIN = 5;
    private const int BONUS_COINS_MAX = 20;

    public PurpleLure() {}

    public override ProductCount GetBonusProduct() {
        if (Random.value < GetParameter<float>(GetType(), Params.BONUS_CHANCE)) {
            return new ProductCount(typeof(Coins), Random.Range(BONUS_COINS_MIN, BONUS_COINS_MAX + 1));
        }
        return null;
    }
}
