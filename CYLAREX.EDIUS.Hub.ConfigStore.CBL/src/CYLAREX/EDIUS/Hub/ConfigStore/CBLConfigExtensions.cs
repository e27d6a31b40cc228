/*
 * Registers the Couchbase Lite config store with dependency injection and reads the document type
 * that a model class is tagged with.
 */
using CYLAREX.EDIUS.Hub.CBL;
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.Extensions.DependencyInjection;
using System;

namespace CYLAREX.EDIUS.Hub.ConfigStore
{
    public static class CBLConfigExtensions
    {
        public static IServiceCollection AddCouchbaseLite(this IServiceCollection services, string serviceDataDirName)
        {
            // The repository and factory are singletons, so one instance serves the whole app. The
            // data migration is transient, so each resolve builds a new one.
            services.AddSingleton<IConfigRepository, CBLConfigRepository>()

                    .AddCBLConfig(serviceDataDirName, 
                                  DBSchemaVersionDefinition.ConfigStore.CurrentDataVersions,
                                  DBSchemaVersionDefinition.ConfigStore.NoBackupVerions,
                                  DBSchemaVersionDefinition.ConfigStore.TakeoverVersions)
                    .AddSingleton<ICBLFactory, CBLFactory>()
                    .AddTransient<IDBDataMigration, CBLDBDataMigration>()
                    .AddCBLSyncService();

            return services;
        }

        public static ConfigDocType GetConfigDocType(this Type type)
        {
            // A type without ConfigDocTypeAttribute gives null from the as-cast, so reading
            // DocType then throws NullReferenceException.
            return (Attribute.GetCustomAttribute(type, typeof(ConfigDocTypeAttribute)) as ConfigDocTypeAttribute).DocType;
        }
    }
}
