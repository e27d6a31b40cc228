/*
 * Reads the WebView2 browser arguments from a registry App key chosen by the running executable's
 * product major version, and falls back to a localhost auth-server allowlist when nothing is
 * stored.
 */
using System;
using System.Diagnostics;
using Microsoft.Win32;

namespace JobMonitorExeWithHTML
{
    internal class Common
    {
        /// <summary>
        /// 取得WebView2架構的Edius啟動參數(Registry)
        /// </summary>
        public static string GetWebView2Arguments()
        {
            string mainProPath = AppContext.BaseDirectory + Process.GetCurrentProcess().MainModule.ModuleName;
            var vinfo = FileVersionInfo.GetVersionInfo(mainProPath);
            // The key depends on the executable's product major version: a major version of 11
            // reads from "...\11.00\App".
            string EdiusAppKeyPath =
                "HKEY_LOCAL_MACHINE\\SOFTWARE\\IxmeZo\\EDIUS\\" + vinfo.ProductMajorPart.ToString() + ".00\\App";

            // 單使用WebView2Arguments 參數
            object webview2Args = Registry.GetValue(EdiusAppKeyPath, "WebView2Arguments", null);
            string webview2ArgsStr = webview2Args != null ? webview2Args.ToString() : null;
            // The fallback applies whether the key or the value is missing, because both leave the
            // result null.
            if (webview2ArgsStr == null)
                webview2ArgsStr = "--auth-server-allowlist=\"localhost\"";

            return webview2ArgsStr;
        }
    }
}
