/*
 * Registers a plug-in by appending a fixed control-class name to the caller's list.
 */
using System.Collections.Generic;

namespace VelnoTo
{
    public class VelnoTo
    {
        public VelnoTo()
        {
        }

        public void GetPlugInType(ref List<string> list)
        {
            list.Add(@"ZennoRo.VelnoToCtl");
        }
    }
}
