// Stand-in of DOTween (DG.Tweening): UIController.cs imports the namespace but calls no tween, so only the namespace is needed.
namespace DG.Tweening
{
    public static class DOTween
    {
    }
}
