/// <summary>
/// Feed for cows; one unit starts one production cycle of an animal.
/// </summary>
public class CowFeed : BarnProduct, Food
{
    public bool IsDrink()
    {
        return false;
    }
}
