/*
 * Declares a media copy taking a source root, an output result list and a progress callback.
 */
using System.Collections.Generic;

namespace Days.LrdPlugIn
{
    public interface ILrdMediaCopyMulti
    {
         bool LrdMediaCopy(string srcUri, string srcRoot, string destUri, string name, out List<string> reuslt, Upload_ProgressChangedDescHandler handler);


    }
}
