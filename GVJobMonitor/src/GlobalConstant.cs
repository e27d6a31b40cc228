/*
 * Holds the folder suffix searched for a bundled WebView2 runtime.
 */
using System.Collections.Concurrent;

namespace JobMonitorExeWithHTML
{
    public class GlobalConstant
    {
        public static string RuntimeFolderName = @"\Microsoft.WebView2.FixedVersionRuntime";
    }
}
