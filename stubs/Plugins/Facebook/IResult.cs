// Stand-in of the Facebook SDK for Unity: the outcome every SDK request reports.
namespace Facebook.Unity
{
    public interface IResult
    {
        /// <summary>Null when the request succeeded.</summary>
        string Error { get; }

        bool Cancelled { get; }
    }
}
