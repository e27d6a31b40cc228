/*
 * Reads SyncTarget entries, either one by target host or all of them as a list.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub
{
    public interface ISyncTargetService
    {
        Task<SyncTarget> GetSyncTarget(string targetHost);
        Task<List<SyncTarget>> GetSyncTargets();
    }
}
