// Stand-in for the Facebook SDK (Facebook.Unity): logs each call; nobody is ever signed in.
using System;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result);

    public interface IShareResult
    {
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken => null;

        public string UserId { get; }
    }

    public static class FB
    {
        public static bool IsLoggedIn => false;

        public static void Init()
        {
            Debug.Log("[Facebook] FB.Init()");
        }

        public static void ShareLink(Uri contentURL, string contentTitle = "", string contentDescription = "", Uri photoURL = null,
            FacebookDelegate<IShareResult> callback = null)
        {
            // The callback is never called here; the SDK calls it with the share result.
            Debug.Log("[Facebook] FB.ShareLink(" + contentURL + ", " + contentTitle + ", " + contentDescription + ", " + photoURL + ")");
        }
    }
}
