/// <summary>
/// Tools for clearing obstacles and building, found in treasure chests and kept in the barn.
/// </summary>
public abstract class FarmTool : BarnProduct
{
}
