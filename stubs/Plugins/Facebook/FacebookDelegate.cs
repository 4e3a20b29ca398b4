// Stand-in of the Facebook SDK for Unity: the callback of an SDK request.
namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
}
