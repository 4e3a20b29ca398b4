/*
 * Navmesh contract that hands each graph node to a supplied callback.
 */
using System;

namespace Pathfinding
{
    public interface INavmesh
    {
        void GetNodes(Action<GraphNode> del);
    }
}
