/*
 * Gives the DefaultQueueDocument folder beside the running executable, which
 * ImportQueueDocumentTask scans for queue seed JSON.
 */
using System.IO;
using System.Diagnostics;

namespace CYLAREX.EDIUS.Hub.QueueService
{
    public class QueueDocumentLocationResolver : IQueueDocumentLocationResolver
    {
        public string GetDocumentLocation()
        {
            var entrypoint = Process.GetCurrentProcess().MainModule!.FileName;
            var root = Path.GetDirectoryName(entrypoint);
            return Path.Combine(root!, "DefaultQueueDocument");
        }
    }
}
