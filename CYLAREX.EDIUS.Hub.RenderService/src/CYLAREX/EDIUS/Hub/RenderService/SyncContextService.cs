/*
 * Exposes the job repository's replication state. SyncContextService creates, lists and deletes
 * sync contexts, each keyed by target host, and attaches callbacks that feed the change buffer.
 * SyncTargetService only reads sync targets. Every method passes straight through to the
 * repository.
 */
using CYLAREX.EDIUS.Hub.Repository;

namespace CYLAREX.EDIUS.Hub.RenderService
{
    /// <summary>
    /// Sync contexts of the render database (written after the other services' SyncContextService):
    /// replication of the jobs to a target host through IRepositoryService&lt;Job&gt;; conflicts are
    /// settled by EH.Models' ResolveConflict, pulled jobs and context changes go to the change buffer.
    /// </summary>
    public class SyncContextService : ISyncContextService
    {
        protected readonly ILogger<SyncContextService> logger;
        protected IRepositoryService<Job> repo;
        protected IChangeBuffer changeBuffer;
        protected IRenderServiceContext systemContext;

        public SyncContextService(ILogger<SyncContextService> logger, IRepositoryService<Job> repo, IChangeBuffer changeBuffer, IRenderServiceContext systemContext)
        {
            this.logger = logger;
            this.repo = repo;
            this.changeBuffer = changeBuffer;
            this.systemContext = systemContext;
        }

        public Task<SyncContext> GetSyncContext(string targetHost) => repo.GetSyncContextAsync(targetHost);
        public Task<List<SyncContext>> GetSyncContexts() => repo.EnumSyncContextsAsync();

        public Task<SyncContext> CreateSyncContext(SyncRequest syncReq)
        {
            // The parameters are built from the request, and then the four callbacks are attached.
            // In the conflict resolver, the second argument tells Job.ResolveConflict whether this
            // process is running on the hub server.
            return repo.CreateSyncContextAsync(
                syncReq.targetHost,
                new SyncContextParams(syncReq)
                {
                    Filter = null,
                    ResolveConflict = (local, remote) => (local as Job).ResolveConflict(remote as Job, systemContext.IsRunningOnHubServer()),
                    OnDocumentsPulled = syncChg =>
                    {
                        // Only pulled Job documents are forwarded; pulls of any other type produce
                        // no change.
                        if (syncChg.Type == typeof(Job))
                        {
                            // When the change carries no models, the ?. leaves these lists null
                            // instead of empty.
                            var formers = syncChg.FormerModels?.Select(x => x as Job).ToList();
                            var currents = syncChg.Models?.Select(x => x as Job).ToList();
                            // Current and former versions are passed together, so one pull of two
                            // jobs gives changes built from both lists.
                            changeBuffer.Push(ChangeExtensions.GetChangesForDocuments(currents, syncChg.Operation, null, formers));
                        }
                    },
                    OnSyncContextChanged = (syncCtx, chgOpe) =>
                        changeBuffer.Push(ChangeExtensions.GetChangeOne(syncCtx, chgOpe, null, syncCtx.targetHost)),
                    OnSyncTargetChanged = (syncTarget, chgOpe) =>
                        changeBuffer.Push(ChangeExtensions.GetChangeOne(syncTarget, chgOpe, null, syncTarget.targetHost))
                });
        }

        public Task DeleteSyncContext(string targetHost) => repo.DeleteSyncContextAsync(targetHost);
    }

    /// <summary>
    /// Sync targets of the render database, read through IRepositoryService&lt;Job&gt;.
    /// </summary>
    public class SyncTargetService : ISyncTargetService
    {
        protected IRepositoryService<Job> repo;

        public SyncTargetService(IRepositoryService<Job> repo)
        {
            this.repo = repo;
        }

        public Task<SyncTarget> GetSyncTarget(string targetHost) => repo.GetSyncTargetAsync(targetHost);
        public Task<List<SyncTarget>> GetSyncTargets() => repo.EnumSyncTargetsAsync();
    }
}
