/*
 * Registers the Couchbase Lite setup for the queue service: data-version config built from the
 * queue service's current and no-backup version lists, one shared CBLFactory, and a new
 * CBLDBDataMigration on each resolve.
 */
using CYLAREX.EDIUS.Hub.DBSchemaVersionDefinition;
using Microsoft.Extensions.DependencyInjection;

namespace CYLAREX.EDIUS.Hub.CBL
{
	public static class CBLJobExtensions
	{
		public static IServiceCollection AddCouchbaseLite(this IServiceCollection services
			, string serviceDataDirName)
		{
			_ = services.AddCBLConfig(serviceDataDirName, DBSchemaVersionDefinition.QueueService.CurrentDataVersions, DBSchemaVersionDefinition.QueueService.NoBackupVersions)
				.AddSingleton<ICBLFactory, CBLFactory>()
				.AddTransient<IDBDataMigration, CBLDBDataMigration>()
				;

			return services;
		}
	}
}
