/*
 * Exposes one mutable static folder-name string that begins with a backslash.
 */
namespace Days.ClientApplication
{
    public class GlobalConstant
    {
        public GlobalConstant()
        {
        }
        public static string RuntimeFolderName = @"\Microsoft.WebView2.FixedVersionRuntime";

    }
}
