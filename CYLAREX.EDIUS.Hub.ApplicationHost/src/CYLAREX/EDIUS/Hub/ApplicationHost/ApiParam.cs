namespace CYLAREX.EDIUS.Hub.ApplicationHost
{
    public class ApiParam
    {
        public const string preFix = "edius/";                                                  /// prefix for online page
        /// <summary>
        /// The trailing slash is needed because controller names are appended straight after it.
        /// </summary>
        public const string UrlBase = "edius/v1/";                                              /// base url for online page
        public static string serilogPath;
    }
}
