/*
 * Declares a single-source media copy returning success and result strings.
 */
using System.Collections.Generic;

namespace Days.LrdPlugIn
{
    public interface ILrdMediaCopySingle
    {
        bool LrdMediaCopy(string srcUri, string destUri, string name, out List<string> reuslt);
    }
}
