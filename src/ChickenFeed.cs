/// <summary>
/// Feed for chickens; one unit starts one production cycle of an animal.
/// </summary>
public class ChickenFeed : BarnProduct, Food
{
    public bool IsDrink()
    {
        return false;
    }
}
