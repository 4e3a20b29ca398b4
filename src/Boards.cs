/// <summary>
/// Building material for upgrading storages.
/// </summary>
public class Boards : ConstructionResource
{
}
