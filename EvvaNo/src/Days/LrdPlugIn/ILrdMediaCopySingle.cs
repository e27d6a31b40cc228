/*
 * Declares a media copy that returns success and an output result list.
 */
using System.Collections.Generic;

namespace Days.LrdPlugIn
{
    public interface ILrdMediaCopySingle
    {
        bool LrdMediaCopy(string srcUri,  string destUri, string name, out List<string> reuslt);


    }
}
