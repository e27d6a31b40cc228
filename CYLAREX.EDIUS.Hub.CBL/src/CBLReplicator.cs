/*
 * Runs one Couchbase Lite replicator against a single remote described by CBLReplicatorConfig.
 * Both the push and pull filters apply config.Filter. The pull filter also queues each accepted
 * revision, with the local model it will replace, in ReplHelper, which throttles how many
 * documents can be in flight. The document-ended listener pops those entries, updates the local
 * view through the database, tracks the last pulled sequence and raises the config callbacks.
 * updateViewSem keeps that listener from overlapping with the end of Stop and with Dispose. The
 * expected order is constructor, Start once, Stop, Dispose; Start after Stop throws.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text;
using Couchbase.Lite;
using Couchbase.Lite.Sync;

using Microsoft.Extensions.Logging;

namespace CYLAREX.EDIUS.Hub.CBL;

public class CBLReplicator : ICBLReplicator, IDisposable
{
    public class Filter
    {
    }

    private ILogger logger;
    private ILogger filterLogger;
    private CBLReplicatorConfig config;
    private CBLListenerTokenList listenerTokens = new();

    private CBLDatabase db;
    private Replicator? repl;
    private ReplHelper pull;

    /// <summary>
    /// Starts signaled, so Stop does not block if no status change ever arrived. The status handler
    /// resets it while the replicator is active and sets it on Stopped or Offline.
    /// </summary>
    private ManualResetEvent stoppedEvent = new(true);

    /// <summary>
    /// Has a single permit. The document listener skips a batch when its ScopedLock(0) is not
    /// obtained, while Stop's final step and Dispose wait for the permit.
    /// </summary>
    private SemaphoreSlim updateViewSem = new(1);
    /// <summary>
    /// Set by Stop right after repl.Stop. From then on the pull filter may reject documents when
    /// RejectPullAfterStop is true.
    /// </summary>
    private bool stopping;
    /// <summary>
    /// Set at the end of Stop under updateViewSem; any later listener batch is ignored.
    /// </summary>
    private bool stopped;
    private bool disposed;
    /// <summary>
    /// Holds the latest sequence reported for pulled updates or deletions, seeded by Start. It is
    /// passed to VerifyAndRecoverView when Stop needs a consistency check.
    /// </summary>
    private long lastPulledSequence;

    /// <summary>
    /// Status and Continuous dereference repl, so they are only usable before Dispose sets it to
    /// null.
    /// </summary>
    public CBLReplicatorStatus Status => new(repl!.Status);
    public bool ResetCheckpoint => config.ResetCheckpoint;
    public bool Continuous => repl!.Config.Continuous;
    public string HostName => config.Remote.HostName;
    public bool NotifyEnabled { get; set; } = true;

    public CBLReplicator(ILogger<CBLReplicator> logger, ILogger filterLogger,
        CBLDatabase db, CBLReplicatorConfig config)
    {
        this.logger = logger;
        this.filterLogger = filterLogger;
        this.db = db!;
        this.config = config;
        pull = new ReplHelper(logger, false, config);

        var targetUrl = new Uri($"ws://{config.Remote.Host}/{config.Remote.DbName}");
        var replConfig = new ReplicatorConfiguration(new URLEndpoint(targetUrl))
        {
            ReplicatorType = config.ReplicatorType,
            Continuous = config.Continuous,
        };

        // A null AssetIds leaves DocumentIDs null, which places no document-ID restriction on
        // replication.
        var collConfig = new CollectionConfiguration()
        {
            DocumentIDs = config.AssetIds?.ToList(),
        };

        // Authenticator
        if (!string.IsNullOrEmpty(config.Remote.Username))
        {
            // Basic authentication is attached only when a username is configured; otherwise the
            // replicator connects without an authenticator.
            replConfig.Authenticator = new BasicAuthenticator(config.Remote.Username, config.Remote.Password);
        }

        // ReplicatorOptionsDictionary
        var options_dict = replConfig.GetReplicatorOptionsDictionary() ?? throw new Exception("ReplicatorOptionsDictionary is not found");

        if (!string.IsNullOrEmpty(config.RemoteDBUniqueID))
        {
            _=options_dict.SetPropertyValue("RemoteDBUniqueID", config.RemoteDBUniqueID);
        }

        if (config.Heartbeat != null)
        {
            _=options_dict.SetPropertyValue("Heartbeat", config.Heartbeat);
        }

        // maxRetries invalid
        options_dict["maxRetries"] = 0;

        // Push filter: config.Filter receives true as its first argument. Both Deleted and
        // AccessRemoved count as deletions. Returning false keeps the revision from being pushed.
        bool tempLogic(Document document, DocumentFlags flags)
        {
            if (config.Filter != null)
            {
                var isDeleted = flags == DocumentFlags.Deleted || flags == DocumentFlags.AccessRemoved;
                var passed = config.Filter(true, document, isDeleted);
                if (!passed)
                {
                    if (filterLogger.IsEnabled(LogLevel.Trace)) filterLogger.LogTrace($"[{config.Remote.HostName}] PushFilter: " +
                            $"Id={document.Id}, Rev={document.RevisionID}, flags={flags}, stopping={stopping}, Filtered.");
                    return false;
                }
            }
            if (filterLogger.IsEnabled(LogLevel.Trace)) filterLogger.LogTrace($"[{config.Remote.HostName}] PushFilter: " +
                    $"Id={document.Id}, Rev={document.RevisionID}, flags={flags}, stopping={stopping}, Passed.");
            return true;
        }
        collConfig.PushFilter = tempLogic;

        // Pull filter: after config.Filter accepts a revision, it records a Change with the
        // incoming flags, the revision and the current local model. That entry is later matched by
        // the document listener. Because pull.Add can block while the throttle is full, this
        // filter can stall the replicator.
        bool filter(Document document, DocumentFlags flags)
        {
            if (config.Filter != null)
            {
                var isDeleted = flags == DocumentFlags.Deleted || flags == DocumentFlags.AccessRemoved;
                var passed = config.Filter(false, document, isDeleted);
                if (!passed)
                {
                    if (filterLogger.IsEnabled(LogLevel.Trace)) filterLogger.LogTrace($"[{config.Remote.HostName}] PullFilter: " +
                        $"Id={document.Id}, Rev={document.RevisionID}, flags={flags}, stopping={stopping}, Rejected.");
                    return false;
                }
            }

            if (filterLogger.IsEnabled(LogLevel.Trace)) filterLogger.LogTrace($"[{config.Remote.HostName}] PullFilter: " +
                $"Id={document.Id}, Rev={document.RevisionID}, flags={flags}, stopping={stopping}, Passed.");

            // The first document rejected while stopping is reported right away, and pendingIds
            // starts empty. Later rejected IDs accumulate and are reported together by Stop. For
            // example, if A, B and C are rejected, A is reported here and [B, C] is reported by
            // Stop.
            if (stopping && config.RejectPullAfterStop == true)
            {
                lock (pull)
                {
                    if (pull.pendingIds == null)
                    {
                        config.OnDocumentError?.Invoke(new CBLReplicationDocumentError { IsPush = false, DocumentIds = [document.Id], Message = "Filtered while stopping replication." });
                        pull.pendingIds = [];
                    }
                    else
                    {
                        pull.pendingIds.Add(document.Id);
                    }
                }

                return false;
            }

            Change change = new()
            {
                flags = flags,
                rev = document.RevisionID
            };

            // The local document is read before the pulled revision is saved, so formerModel is
            // the pre-pull state. The finally block disposes it whether or not Add succeeds.
            var doc = db.GetDocument(document.Id);
            try
            {
                if (doc != null)
                {
                    change.formerModel = db.DocumentToModel(doc);
                }

                pull.Add(document.Id, change);
                return true;
            }
            finally
            {
                doc?.Dispose();
            }
        }
        collConfig.PullFilter = filter;

        if (config.OnResolveConflict != null)
        {
            // Without OnResolveConflict the collection keeps the library's default conflict
            // resolver.
            collConfig.ConflictResolver = new CBLConflictResolver(logger, db, config.OnResolveConflict, null);
        }

        replConfig.AddCollection(db.RawCollection, collConfig);
        repl = new Replicator(replConfig);

        // ReplicatorStatusChanged
        listenerTokens.Add(new CBLListenerToken(repl, repl_StatusChanged));
        // DocumentReplicationEvent
        listenerTokens.Add(new CBLListenerToken(repl, Repl_DocumentEnded));

        // Status changes are forwarded only when NotifyEnabled is true. Offline also releases
        // Stop's wait, so Stop returns after a disconnect as well as after a clean stop.
        void repl_StatusChanged(object? sender, ReplicatorStatusChangedEventArgs args)
        {
            var status = args.Status;

            if (disposed) return;

            if (NotifyEnabled)
            {
                config.OnStatusChanged?.Invoke(new CBLReplicatorStatus(status));
            }

            if (status.Activity == ReplicatorActivityLevel.Stopped
                || status.Activity == ReplicatorActivityLevel.Offline)
            {
                stoppedEvent.Set();
            }
            else
            {
                stoppedEvent.Reset();
            }
        }

        void Repl_DocumentEnded(object? sender, DocumentReplicationEventArgs args)
        {
            if (logger.IsEnabled(LogLevel.Trace)) logger.LogTrace(args.Documents.Aggregate(new StringBuilder()
            .AppendLine($"[{config.Remote.HostName}] Replicated: IsPush={args.IsPush} ({args.Documents.Count})"),
                (sb, x) => sb.AppendLine($" {x.Id}, {x.Flags}, {x.Error}")).ToString());

            // e.g. after dispose of Listener
            if (disposed) return;

            try
            {
                // A batch is dropped when the permit is not free or after the replicator is
                // disposed or stopped. For pull batches, the queued changes of those documents are
                // then not popped.
                using (var scopedLock = updateViewSem.ScopedLock(0))
                {
                    if (!scopedLock.IsLocked || disposed || stopped) return;

                    CBLReplicationDocumentError? docErr;

                    // Push results only raise callbacks: an error goes to OnDocumentError, Deleted
                    // to OnDocumentPushed(id, true) and a plain update to OnDocumentPushed(id,
                    // false).
                    if (args.IsPush)
                    {
                        foreach (var doc in args.Documents)
                        {
                            // NotifyEnabled is an internal flag to prevent wasteless notification, not to make UpdateStatus unnecessarily.
                            if (NotifyEnabled)
                            {
                                if (doc.Error != null)
                                {
                                    if (config.OnDocumentError != null)
                                    {
                                        docErr = new CBLReplicationDocumentError
                                        {
                                            IsPush = args.IsPush,
                                            DocumentIds = [doc.Id],
                                            Message = doc.ToString(),
                                            Error = doc.Error,
                                        };
                                        if (config.OnDocumentError != null)
                                            config.OnDocumentError(docErr);
                                    }
                                }
                                else if (doc.Flags == DocumentFlags.Deleted)
                                {
                                    config.OnDocumentPushed?.Invoke(doc.Id, true);
                                }
                                else if (doc.Flags == DocumentFlags.AccessRemoved)
                                {
                                    // It's not an error but the end of push
                                }
                                else if (doc.Flags == DocumentFlags.None)
                                {
                                    config.OnDocumentPushed?.Invoke(doc.Id, false);
                                }
                            }
                        }
                    }
                    else
                    {
                        foreach (var doc in args.Documents)
                        {
                            var isUpdated = false;
                            var isPending = true;
                            Change? change = null;
                            object? model = null;

                            var isDeleted = false;

                            Change? change2;
                            // Passing a null revision makes Pop drain every queued change for the
                            // document.
                            if (doc.Error != null)
                            {
                                (isUpdated, isPending) = pull.Pop(doc, null, out change2);
                            }
                            else if (doc.Flags == DocumentFlags.Deleted)
                            {
                                isDeleted = true;
                                // pull-ed already and nothing to do
                                (isUpdated, isPending) = pull.Pop(doc, null, out change);
                            }
                            else if (doc.Flags == DocumentFlags.AccessRemoved)
                            {
                                // It's not an error but the end of pull
                                pull.Pop(doc, null, out change2);
                            }
                            else if (doc.Flags == DocumentFlags.None)
                            {
                                (var updated, model, var seq, var rev) = db.OnDocumentUpdated(doc.Id, null);

                                if (seq != null)
                                {
                                    this.lastPulledSequence = seq.Value;
                                }

                                (isUpdated, isPending) = pull.Pop(doc, rev, out change);
                                // If the update did not apply, the document is handled as deleted
                                // below. If it applied but nothing was queued, Pop returned a
                                // placeholder Change, so the current model is used as the former
                                // model.
                                if (!updated)
                                {
                                    isDeleted = true;
                                }
                                else if (updated && !isUpdated)
                                {
                                    change!.formerModel = model;
                                }
                            }

                            // Removes the document from the view; the returned sequence advances
                            // lastPulledSequence.
                            if (isDeleted)
                            {
                                var seq = db.OnDocumentDeleted(doc.Id);
                                if (seq.HasValue)
                                {
                                    lastPulledSequence = seq.Value;
                                }
                            }

                            // NotifyEnabled is an internal flag to prevent wasteless notification, not to make UpdateStatus unnecessarily.
                            if (NotifyEnabled)
                            {
                                // isPending is true when no document at all remains queued after
                                // this pop. An error is reported only if a queued change for this
                                // document was actually popped.
                                if (doc.Error != null)
                                {
                                    if (isPending)
                                    {
                                        // Report pending only
                                        config.OnDocumentPulled?.Invoke(null, null, isPending);
                                    }

                                    if (isUpdated)
                                    {
                                        // Report actual error only
                                        if (config.OnDocumentError != null)
                                        {
                                            docErr = new CBLReplicationDocumentError
                                            {
                                                IsPush = args.IsPush,
                                                DocumentIds = [doc.Id],
                                                Message = doc.ToString(),
                                                Error = doc.Error,
                                            };
                                            if (config.OnDocumentError != null)
                                                config.OnDocumentError(docErr);
                                        }
                                    }
                                }
                                else if (doc.Flags == DocumentFlags.Deleted)
                                {
                                    // change is never null here, because Pop always returns either
                                    // the merged change or a placeholder.
                                    config.OnDocumentPulled?.Invoke(change!.formerModel, null, isPending);
                                }
                                else if (doc.Flags == DocumentFlags.AccessRemoved)
                                {
                                    // It's not an error but the end of pull
                                }
                                else if (doc.Flags == DocumentFlags.None)
                                {
                                    config.OnDocumentPulled?.Invoke(change!.formerModel, model, isPending);
                                }
                            }
                        }

                        // Runs once per batch and signals emptyEvent only when the whole queue is
                        // empty; Stop waits on that event.
                        pull.OnAfterPop();
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and rethrown to the replicator.
                if (logger != null) logger.LogError(ex, "Error occurred in Replicator ChangeListener");

                throw;
            }
        }
    }

    /// <summary>
    /// Tears down under updateViewSem so no listener batch is mid-update. Setting disposed makes
    /// late callbacks return at once. The semaphore itself is disposed only after that scope
    /// releases it. A second call does nothing.
    /// </summary>
    public void Dispose()
    {
        if (disposed) return;

        using (updateViewSem.ScopedLock())
        {
            listenerTokens?.Dispose();
            repl?.Dispose();

            disposed = true;

            logger.LogTrace("[{HostName}] Replicator: Disposed.", config.Remote.HostName);

            repl = null;
            db = null!;

            stoppedEvent?.Dispose();

            pull?.Dispose();
        }

        updateViewSem?.Dispose();
    }

    public void Start()
    {
        // Stop leaves stopping true, so a stopped instance cannot be started again.
        if (stopping) throw new EHubException(EHubError.Internal, "Restarting is not supported");

        // The database's current last sequence is the baseline, in case nothing is pulled before
        // Stop.
        lastPulledSequence = db.GetLastSequence();

        repl!.Start(config.ResetCheckpoint);
        logger.LogTrace("[" + config.Remote.HostName + "] Replicator: Started.");
    }

    /// <summary>
    /// Only the first call does anything. The steps are: request the stop, switch the pull filter
    /// to stopping mode, and wait with no timeout for Stopped or Offline. Then it reports the IDs
    /// rejected while stopping, allows up to 30 s for queued pulls to drain, and finally marks the
    /// replicator stopped, verifying the view if needed.
    /// </summary>
    public void Stop()
    {
        if (!stopping)
        {
            logger.LogTrace($"[{config.Remote.HostName}] Replicator: Stopping: (Activity={repl!.Status.Activity})");
            repl!.Stop();
            stopping = true;
            logger.LogTrace($"[{config.Remote.HostName}] Replicator: Waiting to Stop: (Activity={repl!.Status.Activity})");
            stoppedEvent.WaitOne();
            logger.LogTrace($"[{config.Remote.HostName}] Replicator: Stopped: (Activity={repl!.Status.Activity})");

            if (pull.pendingIds.IsNullOrEmpty() == false)
            {
                config.OnDocumentError?.Invoke(new CBLReplicationDocumentError { IsPush = false, DocumentIds = [.. pull.pendingIds!], Message = "Filtered while stopping replication." });
            }

            // The timeout is 30000 ms; false means documents still had queued pull changes when it
            // expired.
            var isEmpty = WaitHandle.WaitAll([pull.emptyEvent], 30000);
            logger.LogTrace($"[{config.Remote.HostName}] Replicator: Stopped: empty={isEmpty}");

            var needsVerification = false;
            if (!isEmpty)
            {
                if (NotifyEnabled)
                {
                    if (!pull.IsEmpty)
                    {
                        // A single pending notification is sent for everything still queued.
                        config.OnDocumentPulled?.Invoke(null, null, true);
                    }
                }

                // Timeout on pulling. need view consistency verification
                logger.LogWarning($"[{config.Remote.HostName}] Replicator stopped but pull queue is not empty. LastPulledSequence={lastPulledSequence}");
                needsVerification = true;
            }

            // Stopped abnormally because Status.Error is not null.
            if (repl!.Status.Error != null)
            {
                logger.LogWarning(repl.Status.Error, $"[{config.Remote.HostName}] Replicator stopped due to error. Check view consistency. LastPulledSequence={lastPulledSequence}");
                needsVerification = true;
            }

            // Waiting for the permit lets any in-flight listener batch finish before stopped is
            // set and before view recovery runs.
            using (updateViewSem.ScopedLock())
            {
                stopped = true;
                if (needsVerification)
                {
                    db.VerifyAndRecoverView(lastPulledSequence);
                }
            }
        }
    }

    /// <summary>
    /// One accepted pull revision: its flags, its revision ID and the local model it replaces.
    /// </summary>
    class Change
    {
        public DocumentFlags flags;
        public string? rev;
        public object? formerModel;
    }

    /// <summary>
    /// Keeps a FIFO of Change entries for each document ID. availableSem limits how many distinct
    /// document IDs can be queued; repeat changes for an ID already queued take no extra permit.
    /// emptyEvent is reset when a new ID is added and set by OnAfterPop once no IDs remain.
    /// </summary>
    class ReplHelper : IDisposable
    {
        Dictionary<string, Queue<Change>> changes = [];

        ILogger logger;
        string logPrefix;
        bool isPush;
        /// <summary>
        /// Pull defaults are 2000 for the limit and 1000 for the starting capacity. A push helper
        /// leaves both at 0, and 0 becomes 10,000,000, which is effectively unbounded.
        /// </summary>
        int limitReplicatings;
        int maxReplicatings;
        int lockReplicatings;
        int queuingDelay;
        SemaphoreSlim availableSem;
        /// <summary>
        /// This is the highest number of queued IDs seen. A trace line is written each time it
        /// reaches a multiple of 1000.
        /// </summary>
        int reachedCount = 0;

        public ManualResetEvent emptyEvent { get; } = new(true);
        public bool IsEmpty => changes.Count == 0;
        public List<string>? pendingIds { get; set; }


        public ReplHelper(ILogger logger, bool isPush, CBLReplicatorConfig config)
        {
            this.logger = logger;
            this.isPush = isPush;
            this.logPrefix = $"[{config.Remote.HostName}] {(isPush ? "Push" : "Pull")}Helper:";

            if (!isPush)
            {
                limitReplicatings = config.MaxQueuingPullDocs ?? 2000;
                maxReplicatings = config.QueuingPullDocs ?? 1000;
            }

            if (limitReplicatings == 0)
            {
                limitReplicatings = 10000000;
            }
            if (maxReplicatings == 0)
            {
                maxReplicatings = 10000000;
            }
            queuingDelay = config.QueuingDelay ?? 100;

            availableSem = new SemaphoreSlim(maxReplicatings);
        }

        public void Dispose()
        {
            changes?.Clear();
            availableSem?.Dispose();
            emptyEvent?.Dispose();
        }
        /// <summary>
        /// Takes the generation number before the first '-'. For example, "12-abc" gives 12, while
        /// null, empty or non-numeric text gives null.
        /// </summary>
        public long? GetRevisionSequence(string? rev)
        {
            if (!string.IsNullOrEmpty(rev))
            {
                var s = rev.Split('-');
                if (s.Length > 0 && long.TryParse(s[0], out var seq))
                {
                    return seq;
                }
            }

            return null;
        }

        /// <summary>
        /// Only a new document ID takes a permit. Once capacity has grown to the limit, Add blocks
        /// until Pop releases a permit. Below the limit, one thread at a time, chosen through
        /// lockReplicatings, waits queuingDelay ms and on timeout goes ahead without a permit while
        /// raising capacity by one; other threads retry. With pull defaults, the 1001st ID waits
        /// 100 ms and then proceeds with capacity 1001. After 1000 such timeouts capacity reaches
        /// 2000 and further adds block.
        /// </summary>
        public void Add(string docId, Change change)
        {
            var added = false;

            lock (changes)
            {
                if (changes.TryGetValue(docId, out var queue))
                {
                    queue.Enqueue(change);
                }
                else
                {
                    queue = [];

                    queue.Enqueue(change);

                    changes.Add(docId, queue);

                    emptyEvent.Reset();
                    added = true;

                    if (reachedCount < changes.Count)
                    {
                        reachedCount = changes.Count;
                        if (reachedCount % 1000 == 0)
                        {
                            logger.LogTrace($"{logPrefix} Queuing count reached {reachedCount}");
                        }
                    }
                }
            }

            if (added)
            {
                if (maxReplicatings >= limitReplicatings)
                {
                    availableSem.Wait();
                }
                else
                {
                    while (true)
                    {
                        var locked = Interlocked.CompareExchange(ref lockReplicatings, 1, 0) == 0;
                        var acquired = availableSem.Wait(queuingDelay);
                        if (locked)
                        {
                            // Only the thread that won the exchange clears the flag, which lets
                            // the next waiter take its turn.
                            lockReplicatings = 0;
                        }

                        if (acquired == false)
                        {
                            if (locked == false)
                            {
                                continue;
                            }

                            if ((maxReplicatings % 50)  == 0)
                            {
                                this.logger.LogWarning($"{logPrefix}: maxReplicatings={maxReplicatings}, limitReplicatings={limitReplicatings}");
                            }
                            // Going ahead without a permit still leads to a Release in Pop when
                            // the queue empties. The semaphore therefore gains a permit, and
                            // maxReplicatings tracks that growth.
                            Interlocked.Increment(ref maxReplicatings);
                        }

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Dequeues front entries whose generation is at most currentRev's; a null currentRev
        /// dequeues all, and an entry with no generation counts as 0. The result keeps the first
        /// entry, so its formerModel survives, but takes flags and rev from the last one dequeued.
        /// If nothing was dequeued, it returns a placeholder with the replicated flags. The ID's
        /// permit is released only when its queue becomes empty.
        /// </summary>
        public (bool isUpdated, bool isPending) Pop(ReplicatedDocument repDoc, string? currentRev, out Change? change)
        {
            var removed = false;
            var updated = false;
            var pending = true;

            lock (changes)
            {
                change = null;

                if (changes.TryGetValue(repDoc.Id, out var queue))
                {
                    var remoteSeq = GetRevisionSequence(currentRev);
                    while (queue!.Count > 0)
                    {
                        var change2 = queue.Peek();

                        if (remoteSeq != null)
                        {
                            var localSeq = GetRevisionSequence(change2.rev) ?? 0;
                            if (localSeq > remoteSeq.Value)
                            {
                                break;
                            }
                        }

                        queue.Dequeue();
                        updated = true; // at least one replicated

                        if (change == null)
                        {
                            change = change2;
                        }
                        else
                        {
                            change.flags = change2.flags;
                            change.rev = change2.rev;
                        }
                    }

                    if (queue.Count == 0)
                    {
                        removed = changes.Remove(repDoc.Id);
                    }
                }

                if (updated == false)
                {
                    change = new Change
                    {
                        flags = repDoc.Flags
                    };
                }

                pending = changes.Count == 0;
            }

            // To reduce lock time for changes
            if (removed)
            {
                availableSem.Release();
            }

            return (updated, pending);
        }

        public void OnAfterPop()
        {
            lock (changes)
            {
                if (changes.Count == 0)
                {
                    emptyEvent.Set();
                }
            }
        }
    }
}
