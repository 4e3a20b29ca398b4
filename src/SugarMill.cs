/// <summary>
/// Makes sugar goods such as sirup.
/// </summary>
public class SugarMill : QueuedProductionBuilding
{
}
