/*
 * Registers the render service's Couchbase Lite pieces in the dependency-injection container with
 * one chained call.
 */
using Couchbase.Lite;
using EH.Util;
using CYLAREX.EDIUS.Hub;
using EHRenderWatchLib;
using EHRenderServiceCommon.CBL;
using Couchbase.Lite.Logging;
using EHRWDocument.Report.Release;
using EH.Models.Report;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Hosting;
using CYLAREX.EDIUS.Hub.Common;
using EHRenderServiceCommon;
using CYLAREX.EDIUS.Hub.Models;
using Couchbase.Lite.Query;

namespace CYLAREX.EDIUS.Hub.CBL
{
    public static class CBLJobExtensions
    {
        public static IServiceCollection AddCouchbaseLite(this IServiceCollection services, string serviceDataDirName)
        {
            // Chains the sync service, the config (data directory plus current and no-backup
            // schema versions), one shared ICBLFactory, and a new IDBDataMigration per resolve.
            // The chain's result is discarded and the collection passed in is returned, so callers
            // can keep chaining.
            CBLConfigExtensions.AddCBLSyncService(services)
                               .AddCBLConfig(serviceDataDirName, DBSchemaVersionDefinition.RenderService.CurrentDataVersions, DBSchemaVersionDefinition.RenderService.NoBackupVerions)
                               .AddSingleton<ICBLFactory, CBLFactory>()
                               .AddTransient<IDBDataMigration, CBLDBDataMigration>();

            return services;
        }
    }
}
