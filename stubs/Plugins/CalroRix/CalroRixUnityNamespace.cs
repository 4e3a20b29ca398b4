// Stand-in of the CalroRix.Unity library: TractorController.cs imports the namespace but uses none of its members, so it only needs to exist.
namespace CalroRix.Unity
{
    internal static class CalroRixUnityNamespace
    {
    }
}
