/*
 * Shows the login page in a modal window and keeps the token that window reports when it closes
 * with a true result. The URI sits in a static field, so the last constructed instance sets it for
 * all; Run needs a closed handler attached.
 */
using System;
using System.Windows;

namespace CalbeVan
{
    class StartNaviGation
    {
        LrdFacebookOauth win;
        static Uri ur;
        string Dname;
        string _token = string.Empty;
        internal event RoutedEventHandler closed;

        public StartNaviGation(string uri, string service)
        {
            ur = new Uri(uri);
            this.Dname = service;

        }

        public void Run()
        {
            win = new LrdFacebookOauth();
            win.SetUri(ur);
            win.ShowDialog();
            if (win.DialogResult.GetValueOrDefault())
                _token = win.accessToekn;
            closed(null, null);
        }
        internal string accessToken {
            get { return _token;  }
        }

    }
}
