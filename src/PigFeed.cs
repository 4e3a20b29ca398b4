/// <summary>
/// Feed for pigs; one unit starts one production cycle of an animal.
/// </summary>
public class PigFeed : BarnProduct, Food
{
    public bool IsDrink()
    {
        return false;
    }
}
