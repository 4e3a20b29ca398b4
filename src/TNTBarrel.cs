/// <summary>
/// A farm tool for removing obstacles.
/// </summary>
public class TNTBarrel : FarmTool
{
}
