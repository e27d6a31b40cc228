using System.Collections.Generic;

namespace BelbeLix
{
    /// <summary>
    /// Entry type the plug-in manager looks up in BelbeLix.dll; it lists the plug-in classes.
    /// </summary>
    public class BelbeLix
    {
        public BelbeLix()
        {
        }

        public void GetPlugInType(ref List<string> list)
        {
            list.Add(@"BrareNor.BelbeLixCtl");
        }
    }
}
