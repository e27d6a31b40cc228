/*
 * Creates, reads, lists and deletes SyncContext records, each looked up by target host; creation
 * starts from a SyncRequest.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub
{
    public interface ISyncContextService
    {
        Task<SyncContext> CreateSyncContext(SyncRequest syncReq);
        Task<SyncContext> GetSyncContext(string targetHost);
        Task<List<SyncContext>> GetSyncContexts();
        Task DeleteSyncContext(string targetHost);
    }
}
