/*
 * Reads two settings from configuration: whether the "Sync" section marks this node as the primary
 * client, and how many hours of jobs to sync.
 */
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.Extensions.Configuration;

namespace CYLAREX.EDIUS.Hub
{
    public class SystemContextProvider : ISystemContextProvider
    {
        public IConfiguration _configuration;
        public SystemContextProvider(IConfiguration configuration)
        {
            _configuration = configuration;
        }

        public bool IsRunningOnHubServer()
        {
            var syncSettings = _configuration.GetSection("Sync").Get<SyncSettings>();
            // A missing Sync section or flag counts as false.
            return syncSettings?.IsPrimaryClient ?? false;
        }

        public uint GetHourSyncJobs()
        {
            // Falls back to 168 when HoursSyncJobs is not configured.
            return _configuration.GetValue("HoursSyncJobs", 168u);
        }
    }
}
