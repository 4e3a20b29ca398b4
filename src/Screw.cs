/// <summary>
/// Building material for upgrading storages.
/// </summary>
public class Screw : ConstructionResource
{
}
