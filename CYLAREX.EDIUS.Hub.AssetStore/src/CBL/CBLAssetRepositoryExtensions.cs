using CYLAREX.EDIUS.Hub.AssetStore;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;
using Microsoft.Extensions.DependencyInjection;

namespace CYLAREX.EDIUS.Hub.CBL
{
    /// <summary>
    /// Options of the Couchbase Lite asset repository, bound from the
    /// "CYLAREX.EDIUS.Hub.CBL.CBLAssetRepository" section.
    /// </summary>
    public class CBLAssetRepositorySettings
    {
        /// <summary>
        /// Number of results a clip or asset search returns when the request names no maxResults.
        /// </summary>
        public int? DefaultSearchLimit { get; set; }
    }

    /// <summary>
    /// Registration of the Couchbase Lite asset store: repository, location config, factory,
    /// migration and sync service in one call, as the config store does for its own repository.
    /// </summary>
    public static class CBLAssetRepositoryExtensions
    {
        public static IServiceCollection AddCouchbaseLite(this IServiceCollection services, string serviceDataDirName)
        {
            services.AddSingleton<IAssetRepository, CBLAssetRepository>()
                    .AddCBLConfig(serviceDataDirName,
                                  DBSchemaVersionDefinition.AssetStore.CurrentDataVersions,
                                  DBSchemaVersionDefinition.AssetStore.NoBackupVerions,
                                  DBSchemaVersionDefinition.AssetStore.TakeoverVersions)
                    .AddSingleton<ICBLFactory, CBLFactory>()
                    .AddTransient<IDBDataMigration, CBLDBDataMigration>()
                    .AddCBLSyncService();

            return services;
        }
    }

    /// <summary>
    /// Holds a Couchbase Lite document for callers outside this layer; disposing it disposes the
    /// document.
    /// </summary>
    public class CBLAssetRepoDocument : IDbDocument, IDisposable
    {
        public Couchbase.Lite.Document Doc { get; }

        public CBLAssetRepoDocument(Couchbase.Lite.Document doc)
        {
            Doc = doc;
        }

        public void Dispose()
        {
            Doc?.Dispose();
        }
    }

    /// <summary>
    /// Result of one write; the sequence number goes into the change notification.
    /// </summary>
    public class CBLAssetRepoOperationResult : IDbOperationResult
    {
        public bool Modified { get; }
        public long? SequenceNumber { get; }

        public CBLAssetRepoOperationResult(bool modified, ulong? sequenceNumber = null)
        {
            Modified = modified;
            SequenceNumber = sequenceNumber == null ? null : (long)sequenceNumber.Value;
        }

        public void PatchChange(IList<IDbOperationResult> results, Change change)
        {
            change.cblSequenceNumbers = new List<long?>(results.Count);
            foreach (var result in results)
            {
                change.cblSequenceNumbers.Add((result as CBLAssetRepoOperationResult)?.SequenceNumber);
            }
        }
    }
}
