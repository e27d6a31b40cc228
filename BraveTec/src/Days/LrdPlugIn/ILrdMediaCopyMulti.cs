/*
 * Declares a rooted media copy that reports described progress and returns result strings.
 */
using System.Collections.Generic;

namespace Days.LrdPlugIn
{
    public interface ILrdMediaCopyMulti
    {
        bool LrdMediaCopy(string srcUri, string srcRoot, string destUri, string name, out List<string> reuslt, Upload_ProgressChangedDescHandler handler);
    }
}
