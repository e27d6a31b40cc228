/*
 * Registers the render service's local database services on the collection and returns it for
 * chaining. These are the sync service, a database config built from the given data directory name
 * and the render service's version definitions, one shared factory instance, and a data migration
 * that is created anew each time it is resolved.
 */
using CYLAREX.EDIUS.Hub.CBL;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace CYLAREX.EDIUS.Hub.RenderService
{
    public static class CBLJobExtensions
    {
        public static IServiceCollection AddCouchbaseLite(this IServiceCollection services, string serviceDataDirName)
        {
            services.AddCBLSyncService()
                    .AddCBLConfig(serviceDataDirName, DBSchemaVersionDefinition.RenderService.CurrentDataVersions, DBSchemaVersionDefinition.RenderService.NoBackupVerions)
                    .AddSingleton<ICBLFactory, CBLFactory>()
                    .AddTransient<IDBDataMigration, CBLDBDataMigration>();
            return services;
        }
    }
}
