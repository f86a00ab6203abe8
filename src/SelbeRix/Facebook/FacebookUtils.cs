using System;
using Facebook.Unity;

namespace SelbeRix.Facebook
{
    /// <summary>The game's Facebook calls over the Facebook SDK.</summary>
    public static class FacebookUtils
    {
        public static void ShareLink(string link, string photoUrl, string title, string description, FacebookDelegate<IShareResult> callback)
        {
            // link must be an absolute URI, or the Uri constructor throws. A null photoUrl is
            // allowed.
            FB.ShareLink(new Uri(link), title, description, photoUrl == null ? null : new Uri(photoUrl), callback);
        }

        /// <summary>The signed-in user's Facebook id; null when nobody is signed in.</summary>
        public static string GetUserId()
        {
            return FB.IsLoggedIn ? AccessToken.CurrentAccessToken.UserId : null;
        }
    }
}
