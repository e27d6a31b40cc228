/*
 * Runs a Vimeo OAuth sign-in: it builds the authorization URL, clears vimeo.com cookies, and
 * starts a foreground STA thread that runs StartNaviGation.Run. Run shows the verifier dialog
 * synchronously on the WPF dispatcher, exchanges the returned verifier key for an access token and
 * user off the UI thread, then raises closed on the dispatcher. MakeOauthJson reads the user and
 * token that Run stored, so it depends on Run having completed a successful exchange.
 */
using Days;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Web;
using System.Windows;
using VimeoDotNet.Authorization;
using VimeoDotNet.Models;

namespace SyvaTra
{
    internal class AutorizationWindow
    {
        private AuthorizationClient vc = new AuthorizationClient(LrdVimeoClient.clientID, LrdVimeoClient.client_secret);

        private StartNaviGation navi;

        public AutorizationWindow()
        {
            // Requests four scopes with the fixed redirect URI; the last argument is passed to the
            // endpoint builder as the state value.
            var endpoint = vc.GetAuthorizationEndpoint("https://redirect.example", new[] { "public", "private", "upload", "edit" }, "Lansadex");
            navi = new StartNaviGation(endpoint, "Vimeo");
        }

        /// <summary>
        /// Expires every cookie WPF holds for url. For example, "a=1; b=2" expires "a" and "b". A
        /// segment whose '=' is missing or at index 0 is skipped. If reading fails, the string
        /// stays empty and nothing is deleted.
        /// </summary>
        private static void _DeleteEveryCookie(Uri url)
        {
            string current_cookie = string.Empty;
            try
            {
                current_cookie = Application.GetCookie(url);
            }
            catch { }

            if (!string.IsNullOrEmpty(current_cookie))
            {
                foreach (var cookieset in current_cookie.Split(';'))
                {
                    if (cookieset.IndexOf('=') > 0)
                    {
                        _DeleteSingleCookie(cookieset.Substring(0, cookieset.IndexOf('=')).Trim(), url);
                    }
                }
            }
        }

        private static void _DeleteSingleCookie(string name, Uri url)
        {
            try
            {
                // Setting the expiry two days in the past makes the cookie store drop it. The "R"
                // format gives the RFC 1123 date form used by the expires attribute.
                DateTime expiration = DateTime.UtcNow - TimeSpan.FromDays(2);
                var newCookie = $"{name}=; expires={expiration.ToString("R")}; path=/; domain=.vimeo.com";
                Application.SetCookie(url, newCookie);

            }
            catch { }
        }

        internal StartNaviGation GetWindow()
        {
            return navi;
        }

        internal void oauthStart()
        {
            _DeleteEveryCookie(new Uri("https://vimeo.com/log_in"));
            // The thread is not a background thread, so the process stays alive until Run returns.
            Thread th = new Thread(new ThreadStart(navi.Run))
            {
                IsBackground = false,
                Name = "VimeoOauth"
            };
            th.SetApartmentState(ApartmentState.STA);
            th.Start();
        }

        internal AuthorizationClient Vimeo_Client
        {
            get
            {
                return vc;
            }
        }

        /// <summary>
        /// Serializes the user id, user name and access token from the navigation into a JSON
        /// string through Days.Tools.Json.
        /// </summary>
        internal string MakeOauthJson()
        {
            Dictionary<string, string> rtData = new Dictionary<string, string>();
            rtData.Add("ID", navi.info.id.ToString());
            rtData.Add("userID", navi.info.name);
            rtData.Add("token_secret", navi.info.id.ToString());
            rtData.Add("token", navi.VerifierKey);

            return Days.Tools.Json.CreateJson(rtData).ToString();
        }
    }

    internal class StartNaviGation
    {
        private LrdVimeoVerifier win;
        private static Uri ur;
        private string Dname;
        private User _info;

        /// <summary>
        /// Raised on the dispatcher with a null sender and null args, both when no key is obtained
        /// and after the exchange attempt.
        /// </summary>
        internal event RoutedEventHandler closed;

        internal User info
        {
            get
            {
                return _info;
            }
            set
            {
                _info = value;
            }
        }

        private string _veri_key = string.Empty;
        private string veri_key = string.Empty;

        public StartNaviGation(string uri, string service)
        {
            // ur is static, so every instance shares the URI most recently passed to this
            // constructor.
            ur = new Uri(uri);
            Dname = service;
        }

        public void Run()
        {
            // Invoke is synchronous, so this thread waits while the modal dialog runs on the UI
            // thread.
            Application.Current.Dispatcher.Invoke(delegate
            {
                try
                {
                    win = new LrdVimeoVerifier();
                    win.Owner = Application.Current.MainWindow;
                    win.SetUri(ur);
                    win.ShowDialog();
                    if (win.DialogResult == true)
                    {
                        _veri_key = win.GetVerifierKey();
                    }
                }
                catch
                {
                }
            });

            // An empty key means the dialog did not return true or threw an exception. Closed is
            // raised without attempting a token exchange.
            if (string.IsNullOrEmpty(_veri_key))
            {
                Application.Current.Dispatcher.Invoke(delegate
                {
                    win.SetUri(ur);
                    closed(null, null);

                });
                return;
            }

            // If the exchange throws, veri_key and info keep their earlier values, and the finally
            // block still raises closed.
            try
            {
                var result = new LrdVimeoClient().GetAccessToken(_veri_key, "https://redirect.example");
                veri_key = result.access_token;
                info = result.user;
            }
            catch
            {
            }
            finally
            {
                Application.Current.Dispatcher.Invoke(delegate
                {
                    closed(null, null);
                });
            }
        }

        /// <summary>
        /// Holds the access token from the exchange, not the dialog's verifier key. It stays empty
        /// until an exchange succeeds.
        /// </summary>
        internal string VerifierKey
        {
            get
            {
                return veri_key;
            }
        }
    }
}
