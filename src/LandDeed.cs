/// <summary>
/// Pays for land: an area for sale costs one deed per map sector.
/// </summary>
public class LandDeed : ConstructionResource
{
}
