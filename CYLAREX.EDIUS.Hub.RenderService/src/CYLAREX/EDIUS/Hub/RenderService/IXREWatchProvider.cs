/*
 * Creates an IXREWatch object and runs ping checks; PingCountAsync also returns a count.
 */
using EHRenderWatchLib;
using System.Threading.Tasks;

namespace CYLAREX.EDIUS.Hub.RenderService
{
    public interface IXREWatchProvider
    {
        IXREWatch CreateXREWatch();
        Task<bool> PingAsync();
        Task<bool> PingCountAsync(bool bServer, out int pingCount);
    }
}
