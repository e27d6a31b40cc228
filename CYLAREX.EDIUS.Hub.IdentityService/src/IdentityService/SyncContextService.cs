/*
 * Records, lists and deletes replication sync contexts through the identity repository, and wires
 * the replicator callbacks when a context is created. When User documents conflict, the newer one
 * is kept. Pulled User documents, sync-context changes and sync-target changes are each turned
 * into Change records and pushed to the shared change buffer.
 */
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CYLAREX.EDIUS.Hub.IdentityService
{
    public class SyncContextService : ISyncContextService
    {
        protected readonly ILogger<SyncContextService> logger;
        protected IIdentityRepository repo;
        protected IChangeBuffer changeBuffer;

        public SyncContextService(ILogger<SyncContextService> logger, IIdentityRepository repo, IChangeBuffer changeBuffer)
        {
            this.logger = logger;
            this.repo = repo;
            this.changeBuffer = changeBuffer;
        }

        /// <summary>
        /// Both getters forward straight to the repository, with no caching or logging.
        /// </summary>
        public Task<SyncContext> GetSyncContext(string targetHost) => repo.GetSyncContextAsync(targetHost);
        public Task<List<SyncContext>> GetSyncContexts() => repo.EnumSyncContextsAsync();

        public Task<SyncContext> CreateSyncContext(SyncRequest syncReq)
        {
            // 非同期的な同期が開始されたのでDBに同期コンテキストを記録します。
            // 例外が出たら呼び出し元で適切にハンドリングして下さい。
            return repo.CreateSyncContextAsync(
                syncReq.targetHost,
                new SyncContextParams(syncReq)
                {
                    Filter = null,
                    ResolveConflict = (local, remote) => {
                        // Values that are null or not a User fall through: a missing local yields
                        // the remote (possibly null), and a missing remote yields the local.
                        var localUser = local as User;
                        var remoteUser = remote as User;
                        if (localUser == null) { return remoteUser; }
                        if (remoteUser == null) { return localUser; }
                        // The later modified stamp wins and a tie keeps local; e.g. local 10:00
                        // and remote 10:05 returns remote, and both at 10:00 returns local.
                        if (localUser.modified < remoteUser.modified) { return remoteUser; }
                        return localUser;
                    },
                    OnDocumentsPulled = syncChg => {
                        // Pulled documents of other types are ignored here.
                        if (syncChg.Type == typeof(User))
                        {
                            // The null-conditional selects leave formers or currents null when the
                            // change carries no models, and both are passed on as they are.
                            var formers = syncChg.FormerModels?.Select(x => x as User).ToList();
                            var currents = syncChg.Models?.Select(x => x as User).ToList();
                            var changes = ChangeExtensions.GetChangesForDocuments(currents, syncChg.Operation, null, formers);
                            changeBuffer.Push(changes);
                        }
                        return;
                    },
                    OnSyncContextChanged = (syncCtx, chgOpe) => {
                        // Observerで同期コンテキスト（WatchDog）を監視続けられないので、
                        // Listener(レプリケータ)から呼び出されるプロキシスレッドで
                        // 同期コンテキストの変更情報をトランザクションバッファにプッシュします。
                        var changes = ChangeExtensions.GetChangeOne(syncCtx, chgOpe, null, syncCtx.targetHost);
                        changeBuffer.Push(changes);
                    },
                    OnSyncTargetChanged = (syncTarget, chgOpe) => {
                        // Observerで同期コンテキスト（WatchDog）を監視続けられないので、
                        // Listener(レプリケータ)から呼び出されるプロキシスレッドで
                        // 同期ターゲットの変更情報をトランザクションバッファにプッシュします。
                        var changes = ChangeExtensions.GetChangeOne(syncTarget, chgOpe, null, syncTarget.targetHost);
                        changeBuffer.Push(changes);
                    }
                });
        }

        public Task DeleteSyncContext(string targetHost)
        {
            // 非同期的な同期を終了したので対象の同期コンテキストをDBから削除します。
            return repo.DeleteSyncContextAsync(targetHost);
        }
    }
}
