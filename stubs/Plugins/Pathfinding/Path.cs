// Stand-in of the A* Pathfinding Project: a path search (only named by the game's IPathModifier interface; no path is searched here).
namespace Pathfinding
{
    public abstract class Path
    {
    }
}
