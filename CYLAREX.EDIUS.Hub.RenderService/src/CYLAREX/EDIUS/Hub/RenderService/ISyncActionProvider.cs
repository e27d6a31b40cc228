/*
 * Callbacks for a sync process: a boolean filter over SyncFilterParams, resolving a conflict
 * between a local and a remote object, and reacting to pulled documents and to changes of a
 * context or a target.
 */
namespace CYLAREX.EDIUS.Hub.RenderService
{
    using CYLAREX.EDIUS.Hub.Models;
    using CYLAREX.EDIUS.Hub.Repository;

    public interface ISyncActionProvider
    {
        bool FilterAction(SyncFilterParams filterParam);
        object ResolveConflictAction(dynamic local, dynamic remote);
        void DocumenntsPulledAction(PulledDocumentsChange syncChg);
        void SyncContextChangedAction(SyncContext context, ChangeOperation operation);
        void SyncTargetChangedAction(SyncTarget target, ChangeOperation operation);

    }
}
