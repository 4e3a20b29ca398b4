// Stand-in of the A* Pathfinding Project: a node of a navigation graph (only named by the game's INavmesh interface; no graph is built here).
namespace Pathfinding
{
    public abstract class GraphNode
    {
    }
}
