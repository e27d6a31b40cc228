/*
 * Registers the Couchbase Lite identity repository and its supporting services, and reads the
 * document type a class declares through IdentityDocTypeAttribute.
 */
using Microsoft.Extensions.DependencyInjection;
using CYLAREX.EDIUS.Hub.Repository;
using CYLAREX.EDIUS.Hub.Models;
using System;
using System.Reflection;

namespace CYLAREX.EDIUS.Hub.CBL
{
    public static class CBLIdentityExtensions
    {
        public static IServiceCollection AddCouchbaseLite(this IServiceCollection services, string serviceDataDirName)
        {
            // Repository and factory are singletons shared process-wide; the migration is
            // transient, one instance per resolve.
            services.AddSingleton<IIdentityRepository, CBLIdentityRepository>()
                .AddCBLConfig(serviceDataDirName, DBSchemaVersionDefinition.IdentityService.CurrentDataVersions, DBSchemaVersionDefinition.IdentityService.NoBackupVerions)
                .AddSingleton<ICBLFactory, CBLFactory>()
                .AddTransient<IDBDataMigration, CBLDBDataMigration>()
                .AddCBLSyncService();

            return services;
        }

        public static IdentityDocType GetIdentityDocType(this Type type)
        {
            var attr = Attribute.GetCustomAttribute(type, typeof(IdentityDocTypeAttribute)) as IdentityDocTypeAttribute;
            // The type must carry IdentityDocTypeAttribute; otherwise the cast yields null and
            // reading DocType throws NullReferenceException.
            return attr.DocType;
        }
    }
}
