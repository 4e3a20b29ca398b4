// Stand-in of the Facebook SDK for Unity: the outcome of an app request (invite) dialog.
namespace Facebook.Unity
{
    public interface IAppRequestResult : IResult
    {
    }
}
