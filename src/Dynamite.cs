/// <summary>
/// A farm tool for removing obstacles.
/// </summary>
public class Dynamite : FarmTool
{
}
