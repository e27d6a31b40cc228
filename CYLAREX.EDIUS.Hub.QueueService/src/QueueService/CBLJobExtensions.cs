using Microsoft.Extensions.Logging;
using Microsoft.Extensions.DependencyInjection;
using CYLAREX.EDIUS.Hub.CBL;

namespace CYLAREX.EDIUS.Hub.QueueService;

public static class CBLJobExtensions
{
    /// <summary>
    /// Register Couchbase Lite as services.
    /// </summary>
    /// <param name="services">Configuration</param>
    /// <param name="serviceDataDirName">Service name for <see cref="Couchbase.Lite.CouchbaseLiteOptions"/>.</param>
    /// <returns>The original service collection.</returns>
    public static IServiceCollection AddCouchbaseLite(
        this IServiceCollection services,
        string serviceDataDirName)
    {
        // The data directory name and the queue service's schema version lists are registered
        // together, so migration and backup use the same versions.
        services.AddCBLConfig(serviceDataDirName, DBSchemaVersionDefinition.QueueService.CurrentDataVersions, DBSchemaVersionDefinition.QueueService.NoBackupVersions)
            .AddSingleton<ICBLFactory, CBLFactory>()
            .AddTransient<IDBDataMigration, CBLDBDataMigration>();

        return services;
    }
}
