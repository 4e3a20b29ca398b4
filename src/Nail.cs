/// <summary>
/// Building material for upgrading storages.
/// </summary>
public class Nail : ConstructionResource
{
}
