/*
 * Path post-processing contract with an ordering value and pre-processing and apply steps.
 */
namespace Pathfinding
{
    public interface IPathModifier
    {
        int Order { get; }

        void Apply(Path p);

        void PreProcess(Path p);
    }
}
