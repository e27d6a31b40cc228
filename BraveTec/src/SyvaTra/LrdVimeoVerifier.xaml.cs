/*
 * A WPF window drives a Vimeo sign-in in its WebBrowser wb and captures the returned authorization
 * code. SetUri stores a pending target and navigates to it. After each navigation, script errors
 * are silenced, and if the browser landed on the logged-out page while a target is pending, it
 * navigates to the target once more. Navigation_Browser checks each outgoing query: it closes with
 * false on an error parameter, or stores the code and closes with true once state and code arrive,
 * after which GetVerifierKey returns the code.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace SyvaTra
{
    public partial class LrdVimeoVerifier : Window
    {
        private string naviString = "https://vimeo.com/logged_out";

        private string veri_key = string.Empty;
        private Uri sUri = null;
        private Uri naviUri = null;

        internal delegate void ClosedHander();
        internal ClosedHander ClosedHandle;

        public LrdVimeoVerifier()
        {
            InitializeComponent();

            wb.Navigated += (sender, e) =>
            {
                ScriptErrorSuppress();
                if (this.sUri != null)
                {
                    // Clearing sUri after the redirect limits it to one time, so a later visit to
                    // the logged-out page does not loop back.
                    if (naviString.ToLower() == e.Uri.AbsoluteUri.ToLower())
                    {
                        wb.Navigate(sUri);
                        sUri = null;
                    }
                }
            };
        }
        /// <summary>
        /// Reflection reads the private COM browser field and sets its Silent property; it returns
        /// without change if the field or its value is null, and swallows any exception.
        /// </summary>
        public void ScriptErrorSuppress()
        {
            try
            {
                System.Reflection.FieldInfo fiComWebBrowser = typeof(WebBrowser)
                     .GetField("_axIWebBrowser2",
                       System.Reflection.BindingFlags.Instance |
                       System.Reflection.BindingFlags.NonPublic);

                if (fiComWebBrowser == null)
                {
                    return;
                }

                object objComWebBrowser = fiComWebBrowser.GetValue(wb);

                if (objComWebBrowser == null)
                {
                    return;
                }

                objComWebBrowser.GetType().InvokeMember("Silent",
                     System.Reflection.BindingFlags.SetProperty,
                     null, objComWebBrowser, new object[] { true });

            }
            catch { }
        }
        public void SetUri(Uri uri)
        {
            this.sUri = uri;
            this.naviUri = uri;
            wb.Navigate(uri);
        }
        /// <summary>
        /// The query is lower-cased before parsing the keys; the captured code keeps its original
        /// case.
        /// </summary>
        private void Navigation_Browser(object sender, NavigatingCancelEventArgs e)
        {
            System.Collections.Specialized.NameValueCollection param = System.Web.HttpUtility.ParseQueryString(e.Uri.Query.ToLower());

            if (param.AllKeys.Contains("error"))
            {
                if (this.IsActive == true) this.DialogResult = false;
                return;
            }

            if (!(param.AllKeys.Contains("state") && param.AllKeys.Contains("code")))
                return;

            // The second parse keeps the code's case; e.g. ?state=s&code=AbC stores AbC, and with
            // several code values only the first is kept.
            veri_key = System.Web.HttpUtility.ParseQueryString(e.Uri.Query).GetValues("code").First();

            if (this.IsActive == true) this.DialogResult = true;
        }

        private void Vimeo_VeriClosed(object sender, EventArgs e)
        {
            if (ClosedHandle != null) ClosedHandle();
        }
        /// <summary>
        /// Empty until a code has been captured.
        /// </summary>
        public string GetVerifierKey()
        {
            return veri_key;
        }


    }
}
