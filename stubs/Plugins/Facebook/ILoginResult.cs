// Stand-in of the Facebook SDK for Unity: the outcome of a login.
namespace Facebook.Unity
{
    public interface ILoginResult : IResult
    {
    }
}
