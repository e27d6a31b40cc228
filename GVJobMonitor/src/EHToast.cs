/*
 * Shows Windows toast notifications, suppressing repeats of the same message for the same id, and
 * routes toast clicks back into the application. ShowToast first passes a colon-separated id
 * through changeSomeIDsToID, which records every id/message pair in the static messageMap. The
 * toast is dropped if any part of the id has already seen that message. Otherwise it builds toast
 * XML whose launch and button arguments use the urlProtocol scheme, then tries two notifier ids
 * before falling back to the BallonShow delegate. Activation arguments are parsed on the WPF
 * dispatcher by OnActivated, which calls the static delegates the main window sets and then raises
 * ToastActionFin.
 */
using Microsoft.Toolkit.Uwp.Notifications;
using Reactive.Bindings;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Web;
using Windows.Data.Xml.Dom;
using System.IO;
using Windows.UI.Notifications;
using System.Windows;
using System.Windows.Threading;
using System.Collections.Specialized;

namespace JobMonitorExeWithHTML
{
    public class EHToast
    {
        /// <summary>
        /// Fallback taking a fixed title and the message text; it is used when a toast cannot be
        /// built or shown.
        /// </summary>
        public static DelegateString2Hander BallonShow = null;
        public static windowActiveHanlder windowActive = null;
        public static ToastIDSelectHanlder ToastIDSelect = null;
        public static ToastIDSelectHanlder LaunchAndActivated = null;
        /// <summary>
        /// Becomes true after an activation that carries an action; nothing here resets it.
        /// </summary>
        public static ReactiveProperty<bool> ToastActionFin { get; private set; } = new ReactiveProperty<bool>(false);
        /// <summary>
        /// Maps a single id to the messages already shown for it; entries are only ever added here.
        /// </summary>
        internal static Dictionary<string, List<string>> messageMap = new Dictionary<string, List<string>>();
        public static readonly string urlProtocol = "galdevan.jobmonitor";
        public void ShowErrorInfo(string id, string text)
        {
            string path = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
            Uri image = new Uri(Path.Combine(path, @"bmp\Error.ico"), UriKind.Absolute);

            ShowToast(id, JobMonitorExeWithHTML.Properties.Resources.RES_v1020_sToastTitle, text, image);
        }
        /// <summary>
        /// Returns true only the first time a given id/message pair is seen, and records it at that
        /// point, so every later call with the same pair returns false.
        /// </summary>
        internal bool IsValidMessage(string id, string message)
        {
            if (messageMap.ContainsKey(id))
            {
                List<string> messageList = messageMap[id];
                foreach (var m in messageList)
                {
                    if (m == message)
                        return false;
                }
                messageList.Add(message);
                messageMap[id] = messageList;
            }
            else
            {
                messageMap.Add(id, new List<string>() { message });
            }

            return true;
        }
        /// <summary>
        /// With "a:b" and a new message both parts are recorded, count is 2 and "a" is returned. If
        /// "b" already has the message, count is 1 and the result is empty, yet "a" still records
        /// it, so a later "a" alone with that message is suppressed too.
        /// </summary>
        internal string changeSomeIDsToID(string id, string message)
        {
            string[] ids = id.Split(':');
            int count = 0;
            if (ids.Length == 0)
                ids = new string[] { id };

            foreach (var mId in ids)
            {
                if (IsValidMessage(mId, message))
                    count++;
            }

            if (count != ids.Length)
                return string.Empty;

            return ids[0];
        }
        public void ShowToast(string id, string title = "EDIUS", string message = "Job Monitor", Uri? iconUri = null, bool IsShowButton = false)
        {
            try
            {
                id = changeSomeIDsToID(id, message);
                // A suppressed duplicate returns silently, without the balloon fallback.
                if (string.IsNullOrEmpty(id))
                    return;

                XmlDocument toastXml = new XmlDocument();
                
                if (iconUri == null)
                {
                    string path = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
                    iconUri = new Uri(Path.Combine(path, @"bmp\Edius.ico"), UriKind.Absolute);
                }

                // The empty protocol argument is superseded by the Launch value set below, so a
                // plain click on the body yields action=click.
                var cb = new ToastContentBuilder()
                    .AddToastActivationInfo("", ToastActivationType.Protocol)
                    .AddAppLogoOverride(iconUri)
                    .AddText(title)
                        .AddText(message);
                if (IsShowButton)
                {
                    // OK produces e.g. "galdevan.jobmonitor:&action=select&id=a", which
                    // OnActivated turns into a selection of id "a".
                    cb.AddButton("OK", ToastActivationType.Protocol, urlProtocol + ":&action=select" + "&id=" + id)
                    .AddButton("Close", ToastActivationType.Protocol, urlProtocol + ":&action=close");
                }

                var toastContent = cb.GetToastContent();

                toastContent.Launch = urlProtocol + ":&action=click";
                toastXml.LoadXml(toastContent.GetContent());

                ToastNotification toast = new ToastNotification(toastXml);
                toast.Activated += ToastActivated;
                try
                {
                    // If the notifier for App.appName throws, a second notifier id is tried.
                    // If that also throws, the balloon is shown instead.
                    ToastNotificationManager.CreateToastNotifier(App.appName).Show(toast);
                }
                catch
                {
                    try
                    {
                        ToastNotificationManager.CreateToastNotifier("Microsoft.Windows.Computer").Show(toast);
                    }
                    catch
                    {
                        BallonShow?.Invoke("EDIUS", message);
                    }
                }
            }
            catch
            {
                // Any failure while building the XML or handling the id also ends in the balloon.
                BallonShow?.Invoke("EDIUS", message);
            }
        }

        private void ToastActivated(ToastNotification sender, object args)
        {
            // Assumes the activation args are ToastActivatedEventArgs; any other type throws here.
            var toastArgs = (ToastActivatedEventArgs)args;
            OnActivated(toastArgs.Arguments);
        }

        /// <summary>
        /// 當使用者點擊Toast的時候會觸發
        /// </summary>
        /// <param name="invokedArgs"></param>
        public static void OnActivated(string invokedArgs)
        {
            // Marshals onto the WPF dispatcher so the delegates and the reactive property run on
            // the UI thread.
            Application.Current.Dispatcher.BeginInvoke(new Action<string>(_invokedArgs =>
            {
                try
                {
                    //使用者點擊toast會觸發的程式碼

                    Func<bool> runningInEDIUS = new Func<bool>(() =>
                    {
                        // True when at least one process with this name exists.
                        var processes = Process.GetProcessesByName("Edius");
                        return processes.Length != 0;
                    });

                    // "galdevan.jobmonitor:&action=select&id=a" gives action "select" and id "a";
                    // the leading scheme part has no '=' and is ignored.
                    NameValueCollection result = System.Web.HttpUtility.ParseQueryString(_invokedArgs);
                    // An activation without an action returns early and does not set
                    // ToastActionFin.
                    if (string.IsNullOrEmpty(result["action"]))
                    {
                        //如果Toast沒有帶參數
                        if (runningInEDIUS())
                        {
                            //EDIUS
                            ToastIDSelect?.Invoke(string.Empty);
                        }
                        else
                        {
                            //Job Monitor
                            windowActive?.Invoke();
                        }
                        return;
                    }

                    switch (result["action"])
                    {
                        // The window is restored only when no such process exists, and the id is
                        // passed on either way; it is null if the arguments lack one.
                        case "select":
                            if (!runningInEDIUS())
                            {
                                windowActive?.Invoke();
                            }
                            ToastIDSelect?.Invoke(result["id"]);

                            break;
                        // close, click and unknown actions do nothing, but they still reach the
                        // ToastActionFin update below.
                        case "close":
                            break;
                        case "click":
                            break;
                        default:
                            break;
                    }
                    
                    ToastActionFin.Value = true;
                }
                catch
                {
                    //ignore
                }
            }), invokedArgs);
        }
    }
}
