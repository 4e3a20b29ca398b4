// Stand-in of the A* Pathfinding Project's Pathfinding.Util namespace: GameController.cs imports it but uses none of its members, so it only needs to exist.
namespace Pathfinding.Util
{
    internal static class PathfindingUtilNamespace
    {
    }
}
