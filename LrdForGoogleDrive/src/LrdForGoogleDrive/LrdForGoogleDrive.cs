using System.Collections.Generic;

namespace LrdForGoogleDrive
{
    /// <summary>
    /// Entry type the plug-in manager looks up in LrdForGoogleDrive.dll; it lists the plug-in
    /// classes.
    /// </summary>
    public class LrdForGoogleDrive
    {
        public LrdForGoogleDrive()
        {
        }

        public void GetPlugInType(ref List<string> list)
        {
            list.Add("MelviVik.LrdYouTube");
        }
    }
}
