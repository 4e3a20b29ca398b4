/// <summary>
/// Materials for building and upgrading. Random product draws leave them out.
/// </summary>
public abstract class ConstructionResource : FarmTool
{
}
