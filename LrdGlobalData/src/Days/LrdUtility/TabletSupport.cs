using System;

namespace Days.LrdUtility
{
    /// <summary>
    /// Facts about the system's tablet support; Windows 10 brings up its own touch keyboard.
    /// </summary>
    public class TabletSupport
    {
        public bool IsWindows10
        {
            get { return Environment.OSVersion.Version.Major >= 10; }
        }
    }
}
