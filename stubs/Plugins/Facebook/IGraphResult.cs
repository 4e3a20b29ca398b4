// Stand-in of the Facebook SDK for Unity: the outcome of a Graph API request, with its JSON reply or picture.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public interface IGraphResult : IResult
    {
        /// <summary>The reply's JSON object; null on error.</summary>
        IDictionary<string, object> ResultDictionary { get; }

        /// <summary>The picture a picture request returned; null otherwise.</summary>
        Texture2D Texture { get; }
    }
}
