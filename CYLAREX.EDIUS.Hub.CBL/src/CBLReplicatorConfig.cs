using Couchbase.Lite;
using Couchbase.Lite.Query;
using Couchbase.Lite.Sync;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.CBL;

/// <summary>
/// For setting up new instance of <see cref="CBLReplicator"/>
/// </summary>
public class CBLReplicatorConfig
{
    /// <summary>
    /// Remote database configuration.
    /// </summary>
    public CBLRemoteConfig Remote { get; set; }

    /// <summary>
    /// Whether to reset checkpoints (forces full sync from scratch).
    /// </summary>
    public bool ResetCheckpoint { get; set; }

    /// <summary>
    /// Whether the replicator should run in continuous mode.
    /// </summary>
    public bool Continuous { get; set; }

    /// <summary>
    /// Sync direction (PUSH_AND_PULL, PULL_ONLY, PUSH_ONLY).
    /// </summary>
    public SyncType SyncType { get; set; } = SyncType.PushAndPull;

    /// <summary>
    /// Translates <see cref="SyncType"/> into a type of <see cref="ReplicatorType"/>.
    /// </summary>
    public ReplicatorType ReplicatorType => SyncType switch
    {
        SyncType.Pull => ReplicatorType.Pull,
        SyncType.Push => ReplicatorType.Push,
        SyncType.PushAndPull => ReplicatorType.PushAndPull,
        _ => throw new InvalidOperationException()
    };

    /// <summary>
    /// List of channel document ids to filter for.
    /// Leave empty for all.
    /// </summary>
    public IEnumerable<string> AssetIds { get; set; }

    /// <summary>
    /// Set a <see cref="CBLReplicatorConfigFilter"/> to be called just
    /// before a call to any of the Authentication hooks. Allows you to
    /// add which documents to be synced to and from the server.
    /// </summary>
    public CBLReplicatorConfigFilter Filter { get; set; }

    /// <summary>
    /// Optionally add callback for pushed documents.
    /// </summary>
    public CBLReplicatorConfigOnDocumentPushed OnDocumentPushed { get; set; }

    /// <summary>
    /// Optionally add callback for pulled documents.
    /// </summary>
    public CBLReplicatorConfigOnDocumentPulled OnDocumentPulled { get; set; }

    /// <summary>
    /// Optionally add callback for status changed.
    /// </summary>
    public Action<CBLReplicatorStatus> OnStatusChanged { get; set; }

    /// <summary>
    /// Optionally add callback for DocMaps for each Document.
    /// </summary>
    public Func<ICBLConflict, Document> OnResolveConflict { get; set; }

    /// <summary>
    /// Optionally add callback for each Document with Error.
    /// </summary>
    public Action<CBLReplicationDocumentError> OnDocumentError { get; set; }

    /// <summary>
    /// Optionally add a remote database identifier. Otherwise, a default unique id generated
    /// from other factors would be created.
    /// </summary>
    public string RemoteDBUniqueID { get; set; }

    /// <summary>
    /// Optionally define heartbeat intervals to the remote database.
    /// </summary>
    public TimeSpan? Heartbeat { get; set; }

    /// <summary>
    /// Set the start queuing number (recommended to be 50).
    /// </summary>
    public int? QueuingPullDocs { get; set; }

    /// <summary>
    /// Set the maximum amount of allowable docs in queue (recommended to be 200).
    /// </summary>
    public int? MaxQueuingPullDocs { get; set; }

    /// <summary>
    /// Set the time delay before queued documents are processed (in milliseconds, recommended to be 100).
    /// </summary>
    public int? QueuingDelay { get; set; }

    /// <summary>
    /// Reject incoming messages after <see cref="StopReplication"/> or auth error.
    /// </summary>
    public bool? RejectPullAfterStop { get; set; }
}

/// <summary>
/// Error type of <see cref="CBLReplicationDocumentError"/>.
/// </summary>
public class CBLReplicationDocumentError
{
    /// <summary>
    /// Whether the document is being push (True) or pull (False)
    /// </summary>
    public bool IsPush { get; set; }

    /// <summary>
    /// Document ids for the error.
    /// </summary>
    public string[] DocumentIds { get; set; }

    /// <summary>
    /// Error message
    /// </summary>
    public string Message { get; set; }

    /// <summary>
    /// Any exceptions created or passed back from the replicator.
    /// </summary>
    public Exception Error { get; set; }
}

/// <summary>
/// Replication status
/// </summary>
public struct CBLReplicatorStatus
{
    /// <summary>
    /// This indicates what the <see cref="IReplicator"/> is currently doing.
    /// </summary>
    public ReplicatorActivityLevel Activity { get; }

    /// <summary>
    /// This is the completed amount of kv document that has been sync.  (not used for now)
    /// </summary>
    public ulong Completed { get; }

    /// <summary>
    /// This is the total amount of kv documents to be sync (not used for now).
    /// </summary>
    public ulong Total { get; }

    /// <summary>
    /// In the case of IsError, this contains the error information.
    /// </summary>
    public Exception Error { get; }

    /// <summary>
    /// Constructor using <see cref="ReplicatorStatus"/>
    /// </summary>
    /// <param name="s"></param>
    public CBLReplicatorStatus(ReplicatorStatus s)
    {
        // Copies each field from the Couchbase Lite status so the snapshot does not depend on the
        // replicator after the callback returns.
        Activity = s.Activity;
        // Progress counts come straight from the replicator here.
        Completed = s.Progress.Completed;
        Total = s.Progress.Total;
        Error = s.Error;
    }

    /// <summary>
    /// Constructor using backing values
    /// </summary>
    /// <param name="Activity"></param>
    /// <param name="completed"></param>
    /// <param name="total"></param>
    /// <param name="error"></param>
    /// <returns></returns>
    public CBLReplicatorStatus(ReplicatorActivityLevel Activity, UInt64 completed, UInt64 total, Exception? error)
    {
        // The parameter shares the property's name, so the "this." qualifier is needed to assign
        // the property rather than the parameter to itself.
        this.Activity = Activity;
        // Completed and Total keep the values passed in, as do Activity and Error.
        Completed = completed;
        Total = total;
        // The error may be null, meaning the status carries no failure.
        Error = error;
    }
}
