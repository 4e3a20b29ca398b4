/// <summary>
/// The obstacle closing a fishing sector until it is bought; its price is the PRICE of the
/// Buildings sheet, in coins.
/// </summary>
public class FishingSectorLock : Obstacle {

    public FishingSectorLock() {}

    public override ProductCount GetPrice() {
        return new ProductCount(typeof(Coins), Building.GetParameter<int>(GetType(), Params.PRICE));
    }
}
