/// <summary>
/// Shop category of decorations that join their neighbours: paths and fences. Its sprites are
/// under Sprites/Decorations/PathFence.
/// </summary>
public abstract class PathFence : Decoration
{
}
