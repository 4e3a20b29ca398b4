/// <summary>
/// A farm tool for removing obstacles.
/// </summary>
public class Hatchet : FarmTool
{
}
