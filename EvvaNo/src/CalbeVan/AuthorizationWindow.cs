/*
 * Runs a Facebook sign-in that returns an access token directly, then uses that token for Graph
 * API calls about the signed-in user. The constructor builds the login URL and hands it to a
 * StartNaviGation. oauthStart clears Facebook cookies and then runs that navigator's dialog on its
 * own STA thread. AccessToken reads whatever token the navigator kept once its dialog closed.
 * GetUserID and GetUserName fetch "me" and cache both name and ID, which MakeOauthJson later packs
 * with the token, so a profile call has to come first.
 */
using System;
using System.Windows;
using Facebook;
using Days.Tools;
using System.Collections.Generic;
using System.Web;
using System.Threading;
using Microsoft.Win32;
namespace CalbeVan
{
    class AuthorizationWindow
    {
        StartNaviGation navi;

        string FB_APP_ID = "YOUR_FACEBOOK_APP_ID";
        string FB_APP_SECRET = "YOUR_FACEBOOK_APP_SECRET";

        string userName = string.Empty;
        string userID = string.Empty;


        public AuthorizationWindow()
        {

            var oauthClient = new FacebookClient();

            Uri loginUrl = oauthClient.GetLoginUrl(new
            {
                client_id = FB_APP_ID,
                redirect_uri = "https://www.facebook.com/connect/login_success.html",
                response_type = "token",
                scope = "publish_actions"


            });
            navi = new StartNaviGation(loginUrl.ToString(), "Facebook");

        }

        /// <summary>
        /// Each "name=value" pair whose name is at least one character long is expired; a cookie
        /// string that cannot be read or is empty deletes nothing. Example: "a=1; b=2" splits into
        /// "a=1" and " b=2", and the names "a" and "b" are passed on after Trim.
        /// </summary>
        static void _DeleteEveryCookie(Uri url)
        {
            string cookieString = string.Empty;
            try
            {
                cookieString = Application.GetCookie(url);
            }
            catch (Exception)
            {

            }

            if (!String.IsNullOrEmpty(cookieString))
            {
                string[] cookiearr = cookieString.Split(';');
                foreach (string cookie in cookiearr)
                {
                    if (cookie.IndexOf('=') > 0)
                    {
                        _DeleteSingleCookie(cookie.Substring(0, cookie.IndexOf('=')).Trim(), url);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the cookie with an empty value whose expiry lies one day in the past, written
        /// in RFC 1123 form ("R"), for path / on .facebook.com; any failure is swallowed.
        /// </summary>
        static void _DeleteSingleCookie(string name, Uri url)
        {
            try
            {
                DateTime oldDate = DateTime.UtcNow - TimeSpan.FromDays(1.0);
                string sCookieString = string.Format("{0}=; expires={1}; path=/; domain=.facebook.com", name, oldDate.ToString("R"));
                Application.SetCookie(url, sCookieString);

            }
            catch (Exception)
            {

            }
        }

        internal StartNaviGation GetWindow()
        {
            return navi;
        }
        internal  void oauthStart()
        {
            _DeleteEveryCookie(new Uri("https://ssl.facebook.com/desktopapp.php"));
            _DeleteEveryCookie(new Uri("https://login.facebook.com/login.php"));
            // The dialog is a WPF window, so the thread must be STA; as a foreground thread it
            // keeps the process alive until the dialog closes.
            Thread thr = new Thread(navi.Run);
            thr.IsBackground = false;
            thr.Name = "FacebookOauth";
            thr.SetApartmentState(ApartmentState.STA);
            thr.Start();


        }

        /// <summary>
        /// Stays empty until the navigator's dialog has closed with a true result.
        /// </summary>
        internal string AccessToken {
            get {
                if (navi != null)
                    return navi.accessToken;
                return null;
            }
        }

        /// <summary>
        /// Swaps the given token through the fb_exchange_token grant using the app ID and secret;
        /// any failure yields an empty string rather than null.
        /// </summary>
        internal string RefleshToken(string token)
        {
            try
            {
                var oauthClient = new FacebookClient();



                dynamic result = oauthClient.Get("oauth/access_token", new
                {
                    client_id = FB_APP_ID,
                    client_secret = FB_APP_SECRET,
                    grant_type = "fb_exchange_token",
                    fb_exchange_token = token

                });

                return result.access_token;
            }
            catch (Exception)
            {

            }
            return string.Empty;
           

        }

        /// <summary>
        /// After the first success the cached ID is returned without a call, ignoring the token
        /// passed in; the same call also caches userName, and a failure returns null.
        /// </summary>
        internal string GetUserID(string token)
        {
            if (!string.IsNullOrEmpty(userID))
                return userID;
            try
            {
                var fb = new FacebookClient(token);
                JsonObject me = fb.Get("me") as JsonObject;
                userName = me["name"] as string;
                userID = me["id"] as string;

                return userID;

            }
            catch (Exception )
            {

            }
            return null;

        }
        /// <summary>
        /// Unlike GetUserID, an OAuth error is rethrown so callers can react to a bad token, while
        /// any other error yields null.
        /// </summary>
        internal string GetUserName(string token)
        {
            if (!string.IsNullOrEmpty(userName))
                return userName;

            try
            {
                var fb = new FacebookClient(token);
                JsonObject me = fb.Get("me", new { fields = "id,name,link" }) as JsonObject;
                userName = me["name"] as string;
                userID = me["id"] as string;

                JsonObject jb = fb.Get("me/videos", new { type = "uploaded" }) as JsonObject;

                return userName;
            }
            catch (FacebookOAuthException ex)
            {
                throw ex;
            }
            catch (Exception )
            {

            }
            return null;

        }

        /// <summary>
        /// The ID is stored under "ID" and the name under "userID"; both stay empty unless a
        /// profile call succeeded first.
        /// </summary>
        internal string MakeOauthJson()
        {

            Dictionary<string, string> idic = new Dictionary<string, string>();
            idic.Add("ID", userID);
            idic.Add("userID", userName);
            idic.Add("token_secret", "");

            idic.Add("token", navi.accessToken);

            return Days.Tools.Json.CreateJson(idic).ToString();
        }
    }
}
