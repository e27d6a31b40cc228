/*
 * Serves sync contexts held by the asset repository. Get, list and delete pass straight through to
 * it. CreateSyncContext builds a SyncContextParams from the request and attaches handlers for
 * conflicts, pulled documents, context changes and target changes, then passes these options to
 * the repository with the target host. Each handler turns what it receives into change records and
 * pushes them to the shared change buffer. Pulled assets also go through a single project change
 * generator, so any project changes they cause are added to the same batch.
 */
using System.Diagnostics.CodeAnalysis;

using Microsoft.Extensions.Logging;

using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;


namespace CYLAREX.EDIUS.Hub.AssetStore {

public class SyncContextService : ISyncContextService {

    #region Fields & Properties

    protected readonly ILogger<SyncContextService>  logger;
    protected          IAssetRepository             assetRepo;
    protected          IChangeBuffer                changeBuffer;

    /// <summary>
    /// Created once per service and given every pulled asset pair, so every context this instance
    /// creates shares it.
    /// </summary>
    private            ProjectChangeGenerator       projChangeGen;
    /// <summary>
    /// Last sync state seen by OnSyncContextChanged. It is null until the first call and is shared
    /// by every context this instance creates.
    /// </summary>
    private            SyncState?                   prevState;

    #endregion
    #region Constructors & Destructors

    public SyncContextService(
        ILogger<SyncContextService> logger, IAssetRepository assetRepo, IUriService uriSvc,
        IProjectUtil projUtil, IChangeBuffer changeBuffer
    ) {
        this.logger       = logger;
        this.assetRepo    = assetRepo;
        this.changeBuffer = changeBuffer;
        projChangeGen     = new ProjectChangeGenerator(uriSvc, projUtil);
        prevState         = null;
    }

    #endregion

    /// <summary>ターゲットホストの同期コンテキスト情報を返却する</summary>
    public Task<SyncContext> GetSyncContext(string targetHost) => assetRepo.GetSyncContextAsync(targetHost);

    /// <summary>同期コンテキスト情報を返却する</summary>
    public Task<List<SyncContext>> GetSyncContexts() => assetRepo.EnumSyncContextsAsync();

    /// <summary>同期コンテキスト情報を生成し、データベースに追加する</summary>
    public Task<SyncContext> CreateSyncContext(SyncRequest syncReq) {
        // Filter is left null. Each of the other members is a callback that captures this
        // instance's logger, buffer and generator.
        var options = new SyncContextParams(syncReq) { Filter = null,
            ResolveConflict = (local, remote) => {
                var locAsset = local as Asset;
                var remAsset = remote as Asset;
                // If either side is an asset, this is an asset conflict. When only one side
                // exists, that side wins.
                if (locAsset != null || remAsset != null) {
                    logger.LogInformation($"Asset conflicted: id={(locAsset ?? remAsset).id}, " +
                                          $"local.rev={locAsset?.rev}, remote.rev={remAsset?.rev}");
                    if (locAsset == null) return remAsset;
                    if (remAsset == null) return locAsset;
                    // The later modified time wins and a tie keeps local: local 10:00 against
                    // remote 10:05 returns remote, while both at 10:05 returns local.
                    if (locAsset.modified.ValueOrMin() < remAsset.modified.ValueOrMin()) { return remAsset; }
                    return locAsset;
                }
                var locMetaSchema = local as MetadataSchemaDocument;
                var remMetaSchema = remote as MetadataSchemaDocument;
                if (locMetaSchema != null || remMetaSchema != null) {
                    logger.LogInformation($"MetadataSchema conflicted: " +
                                           $"local.rev={locMetaSchema?.rev}, remote.rev={remMetaSchema?.rev}");
                    // Schemas are merged rather than picked, with the remote document passed
                    // first. Either side may be null here.
                    var result = MetadataServiceExtensions.Merge(remMetaSchema, locMetaSchema);
                    return result;
                }
                // Any other model type that reaches conflict resolution throws.
                throw new NotImplementedException("Unexpected data model.");
            },
            OnDocumentsPulled = syncChg => {
                if (syncChg.Type == typeof(Asset)) {
                    var formModels = syncChg.FormerModels?.Select(x => x as Asset).ToList();
                    var models     = syncChg.Models?       .Select(x => x as Asset).ToList();
                    var dateNow    = DateTime.UtcNow;
                    if (syncChg.Operation == ChangeOperation.Create || syncChg.Operation == ChangeOperation.Update) {
                        if (models.Count > 0 && models[0].modified.HasValue) {
                            // The delay runs from the first model's modified time to now. It is
                            // logged only when under two hours, so a record modified 30 minutes
                            // ago logs 1800s.
                            var tsDelay = (dateNow - models[0].modified).Value;
                            if (tsDelay.TotalHours < 2) logger.LogDebug($"Sync Pull: original modified={models[0].modified}, current date={dateNow.ToLocalTime()}, delay={tsDelay.TotalSeconds}s ({tsDelay.TotalMilliseconds}ms)");
                        }
                    }
                    var chgs = models.GetChangesForDocuments(syncChg.Operation, null, formModels);
                    // Pairs each current asset with its former one by position. A missing list
                    // becomes nulls of the other list's length, so a create with two models yields
                    // (a, null) and (b, null).
                    foreach (var ast in (models ?? Enumerable.Repeat((Asset)null, formModels.Count))
                                             .Zip(formModels ?? Enumerable.Repeat((Asset)null, models.Count))) {
                        var (prjs, prjOpe) = projChangeGen.Push(syncChg.Operation, ast.Item1, ast.Item2);
                        // A null project array means this asset pair produces no project change.
                        if (prjs != null) {
                            // The id comes from the first non-null project, and the result extends
                            // chgs so asset and project changes go out in one push.
                            var prjMainId = prjs.First(x => x != null).id;
                            chgs = prjs[0].GetChangeOne(prjOpe.Value, null, prjMainId, prjs[1], chgs);
                        }
                    }
                    changeBuffer.Push(chgs);
                    return;
                }
                // Schema documents have no project side, so their changes go straight to the
                // buffer.
                if (syncChg.Type == typeof(MetadataSchemaDocument)) {
                    var formModels = syncChg.FormerModels?.Select(x => x as MetadataSchemaDocument).ToList();
                    var models     = syncChg.Models?       .Select(x => x as MetadataSchemaDocument).ToList();
                    var changes = models.GetChanges(formModels);
                    changeBuffer.Push(changes);
                }
            },
            OnSyncContextChanged = (syncCtx, chgOpe) => {
                if (syncCtx.state != prevState) {
                    logger.LogDebug($"Sync State Change: {prevState} -> {syncCtx.state}, date={DateTime.Now}");
                    prevState = syncCtx.state;
                }
                // A change record is pushed on every call, whether or not the state changed.
                var chgs = syncCtx.GetChangeOne(chgOpe, null, syncCtx.targetHost);
                changeBuffer.Push(chgs);
            },
            OnSyncTargetChanged = (syncTarget, chgOpe) => {
                var chgs = syncTarget.GetChangeOne(chgOpe, null, syncTarget.targetHost);
                changeBuffer.Push(chgs);
            },
        };
        return assetRepo.CreateSyncContextAsync(syncReq.targetHost, options);
    }

    /// <summary>同期コンテキスト情報を削除する</summary>
    public Task DeleteSyncContext(string targetHost) => assetRepo.DeleteSyncContextAsync(targetHost);
}
}
