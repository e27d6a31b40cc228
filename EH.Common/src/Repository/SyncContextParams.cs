/*
 * Carries the options and callbacks for one sync run: reset, continuous mode, how long to
 * continue, direction and pull order, plus filter, conflict and notification delegates. It is
 * built either empty with defaults or from a SyncRequest whose null fields fall back to those same
 * defaults. Clone gives a shallow copy, so copies share the delegate instances. The small classes
 * below are the arguments handed to those callbacks.
 */
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.Repository;

public class SyncContextParams : ICloneable
{
    public bool Reset { get; set; }
    public bool Continuous { get; set; } = true;
    public int? SecondsToContinue { get; set; }
    public SyncType SyncType { get; set; } = SyncType.PushAndPull;
    public bool? PullFirst { get; set; }
    public Func<SyncFilterParams, bool>? Filter { get; set; }
    public Func<object, object, object>? ResolveConflict { get; set; }
    public Action<PushedDocumentsChange>? OnDocumentsPushed { get; set; }
    public Action<PulledDocumentsChange>? OnDocumentsPulled { get; set; }
    public Action<SyncContext, ChangeOperation>? OnSyncContextChanged { get; set; }
    public Action<SyncTarget, ChangeOperation>? OnSyncTargetChanged { get; set; }
    public Func<Exception, bool>? IsRelatedToFailover { get; set; }

    /// <summary>
    /// MemberwiseClone copies every property by value or reference, so the clone and the original
    /// point at the same delegates.
    /// </summary>
    public object Clone()
    {
        return this.MemberwiseClone();
    }

    public SyncContextParams()
    {
    }

    /// <summary>
    /// Only the five flag fields are copied and every callback stays null. A null continuous
    /// becomes true, null reset false and null type PushAndPull, matching the property
    /// initializers.
    /// </summary>
    public SyncContextParams(SyncRequest syncReq)
    {
        Continuous = syncReq.continuous ?? true;
        Reset = syncReq.reset ?? false;
        SecondsToContinue = syncReq.secondsToContinue;
        SyncType = syncReq.type ?? SyncType.PushAndPull;
        PullFirst = syncReq.pullFirst;
    }
}

public class SyncFilterParams
{
    public bool IsPush { get; set; }
    public string? DocId { get; set; }
    public bool IsToBeDeleted { get; set; }
    /// <summary>
    /// The model is produced only when the filter calls this delegate.
    /// </summary>
    public Func<object> GetModel { get; set; }
}

public class PushedDocumentsChange
{
    public string DocId { get; set; }
    public bool Deleted { get; set; }
}

public class PulledDocumentsChange
{
    public Type Type { get; set; }
    public ChangeOperation Operation { get; set; }
    public IList<object> FormerModels { get; set; }
    public IList<object> Models { get; set; }
}
