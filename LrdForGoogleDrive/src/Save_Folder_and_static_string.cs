/*
 * Holds the folder marker for stored credentials, the OAuth client settings and the requested
 * scopes, and deletes cached credential files under a given path.
 */
using System;


namespace MelviVik
{
    internal static class SaveFolder
    {
        public static string folder = "GV_GoogleApi";

        public static void DeleteCredentailsJsonFoler(string path)
        {
            try
            {
                if (string.IsNullOrEmpty(path)) return;
                // Only paths other than the roaming AppData root that contain the folder marker
                // are emptied; files are deleted recursively, but directories remain.
                if (Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) != path
                    && path.Contains(folder))
                {
                    foreach (string file in System.IO.Directory.GetFiles(path, "*", System.IO.SearchOption.AllDirectories))
                    {
                        System.IO.File.Delete(file);
                    }
                }
            }
            // 디렉토리 사용 중 예외가 발생
            catch (System.IO.IOException)
            {
                // Deletion stops at the first IOException, leaving earlier files deleted; other
                // exceptions propagate.
                return;
            }
        }
    }
    internal static class staticString
    {
        public static String ClientId = "YOUR_CLIENT_ID.apps.googleusercontent.com";
        public static String ClientSecret = "YOUR_CLIENT_SECRET";

        /// <summary>
        /// Requests YouTube upload access plus the account email.
        /// </summary>
        public static String[] scopes = new String[]
        {
            Google.Apis.YouTube.v3.YouTubeService.Scope.YoutubeUpload,
            "https://www.googleapis.com/auth/userinfo.email",
        };
    }
}
