/// <summary>
/// Feed for sheep; one unit starts one production cycle of an animal.
/// </summary>
public class SheepFeed : BarnProduct, Food
{
    public bool IsDrink()
    {
        return false;
    }
}
