/// <summary>
/// Feed for goats; one unit starts one production cycle of an animal.
/// </summary>
public class GoatFeed : BarnProduct, Food
{
    public bool IsDrink()
    {
        return false;
    }
}
