// Stand-in of the Facebook SDK for Unity: the result object the stand-in hands to callbacks.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    internal class FacebookResult : ILoginResult, IGraphResult, IAppRequestResult
    {
        public string Error { get; private set; }

        public bool Cancelled { get; private set; }

        public IDictionary<string, object> ResultDictionary { get; private set; }

        public Texture2D Texture { get; private set; }

        public static FacebookResult Failed(string error)
        {
            return new FacebookResult { Error = error };
        }

        public static FacebookResult CancelledResult()
        {
            return new FacebookResult { Cancelled = true };
        }
    }
}
