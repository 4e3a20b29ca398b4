// Stand-in of the Facebook SDK for Unity: initialises, but this device has no Facebook sign-in, so the user is never logged in and Graph calls fail.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public static class FB
    {
        public const string NOT_LOGGED_IN = "The user is not logged in to Facebook.";

        private static bool _isInitialized;
        private static bool _isLoggedIn;

        public static bool IsInitialized {
            get { return _isInitialized; }
        }

        public static bool IsLoggedIn {
            get { return _isLoggedIn; }
        }

        public static void Init(InitDelegate onInitComplete = null)
        {
            _isInitialized = true;
            if (onInitComplete != null) {
                onInitComplete();
            }
        }

        /// <summary>
        /// There is no Facebook app or web login on this device: the login fails and the user stays
        /// logged out.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            _isLoggedIn = false;
            if (callback != null) {
                callback(FacebookResult.Failed("Facebook login is not available on this device."));
            }
        }

        public static void LogOut()
        {
            _isLoggedIn = false;
        }

        /// <summary>
        /// A Graph API request. Every request needs a logged-in user, so here it completes with an
        /// error and no data.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            if (callback != null) {
                callback(FacebookResult.Failed(_isLoggedIn ? "The Graph API is not reachable from this device." : NOT_LOGGED_IN));
            }
        }

        /// <summary>
        /// Sends app requests (invites) to friends; without a logged-in user nothing is sent and the
        /// dialog counts as cancelled.
        /// </summary>
        public static void AppRequest(string message, IEnumerable<string> to = null, string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            if (callback != null) {
                callback(FacebookResult.CancelledResult());
            }
        }
    }
}
