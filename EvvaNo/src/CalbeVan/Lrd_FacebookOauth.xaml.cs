/*
 * Shows a browser window for an OAuth login: the caller passes the start address to SetUri and
 * shows the window as a dialog, and after it closes with DialogResult true it reads accessToekn.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Windows;
using System.Windows.Controls;

namespace CalbeVan
{
    /// <summary>
    /// Interaktionslogik für LrdFacebookOauth.xaml
    /// </summary>
    public partial class LrdFacebookOauth : Window
    {
        public LrdFacebookOauth()
        {
            InitializeComponent();
        }

        string _accessToekn;

        public void SetUri(Uri uri)
        {
            this.wb.Navigate(uri);
        }

        public string accessToekn
        {
            get
            {
                return _accessToekn;
            }
        }

        private void Navigated_Browser(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            string s = e.Uri.Fragment;

            if (s.Contains("access_token") && s.Contains("#"))
            {
                // The token comes back in the fragment after '#'; swapping that first '#' for '?'
                // lets ParseQueryString read it as a query string, e.g.
                // "#access_token=abc&expires_in=60" yields "abc".
                s = new Regex("#").Replace(s, "?", 1);
                _accessToekn = HttpUtility.ParseQueryString(s).Get("access_token");
                this.DialogResult = true;
                this.Close();
                return;
            }
            else
            {
                String currentUrl = e.Uri.AbsoluteUri;

                if (currentUrl.Contains("error="))
                {
                    // An error redirect closes the window without setting DialogResult, so
                    // accessToekn stays null.
                    this.Close();
                }
            }
        }
    }
}
