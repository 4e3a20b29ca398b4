/*
 * Pathfinding option enums for colliders, graph debug views, update threading, heuristics and
 * heuristic optimization.
 */
namespace Pathfinding
{
    public enum ColliderType
    {
        Sphere,
        Capsule,
        Ray
    }

    public enum GraphDebugMode
    {
        Areas,
        G,
        H,
        F,
        Penalty,
        Connections,
        Tags
    }

    public enum GraphUpdateThreading
    {
        UnityThread = 0,
        SeparateThread = 1,
        UnityInit = 2,
        UnityPost = 4,
        /// <summary>
        /// Equals SeparateThread plus UnityInit, 1 plus 2, so the threading values combine like bit
        /// flags.
        /// </summary>
        SeparateAndUnityInit = 3
    }

    public enum Heuristic
    {
        Manhattan,
        DiagonalManhattan,
        Euclidean,
        None
    }

    public enum HeuristicOptimizationMode
    {
        None,
        Random,
        RandomSpreadOut,
        Custom
    }
}
