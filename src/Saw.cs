/// <summary>
/// A farm tool for removing obstacles.
/// </summary>
public class Saw : FarmTool
{
}
