/*
 * Puts a file-existence check and a directory delete behind an interface.
 */
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.RenderService
{
    public interface ISystemIOOperation
    {
        bool File_Exists(string path);
        void Directory_Delete(string path, bool recursive);
    }
}
