// Replacement for Couchbase Lite written for this tree (the package is not served): replication.
// THERE IS NO SYNC GATEWAY HERE and this replacement has no replication protocol: a Replicator takes
// its configuration, and when started it reports through its status and change listeners that the
// remote cannot be reached (Connecting, then Stopped with a CouchbaseNetworkException). No document
// is ever pushed or pulled.
namespace Couchbase.Lite.Sync
{
    public enum ReplicatorType
    {
        PushAndPull,
        Push,
        Pull,
    }

    public enum ReplicatorActivityLevel
    {
        Stopped,
        Offline,
        Connecting,
        Idle,
        Busy,
    }

    [Flags]
    public enum DocumentFlags
    {
        None = 0,
        Deleted = 1,
        AccessRemoved = 2,
    }

    public interface IEndpoint
    {
    }

    public sealed class URLEndpoint(Uri url) : IEndpoint
    {
        public Uri Url { get; } = url;
    }

    public abstract class Authenticator
    {
    }

    public sealed class BasicAuthenticator(string username, string password) : Authenticator
    {
        public string Username { get; } = username;
        internal string Password { get; } = password;
    }

    public sealed class CollectionConfiguration
    {
        public IList<string>? DocumentIDs { get; set; }
        public Func<Document, DocumentFlags, bool>? PushFilter { get; set; }
        public Func<Document, DocumentFlags, bool>? PullFilter { get; set; }
        public IConflictResolver? ConflictResolver { get; set; }
    }

    public sealed class ReplicatorConfiguration(IEndpoint target)
    {
        internal readonly Dictionary<Collection, CollectionConfiguration> Collections = new();

        public IEndpoint Target { get; } = target;
        public ReplicatorType ReplicatorType { get; set; } = ReplicatorType.PushAndPull;
        public bool Continuous { get; set; }
        public Authenticator? Authenticator { get; set; }

        // Replicator options by name (the library keeps them in an internal dictionary that part
        // CYLAREX.EDIUS.Hub.CBL reaches by reflection); this replacement keeps them and does nothing with them.
        internal Dictionary<string, object?> Options { get; } = new();

        public ReplicatorConfiguration AddCollection(Collection collection, CollectionConfiguration? config = null)
        {
            Collections[collection] = config ?? new CollectionConfiguration();
            return this;
        }
    }

    public readonly struct ReplicatorProgress(ulong completed, ulong total)
    {
        public ulong Completed { get; } = completed;
        public ulong Total { get; } = total;
    }

    public readonly struct ReplicatorStatus(ReplicatorActivityLevel activity, ReplicatorProgress progress, Exception? error)
    {
        public ReplicatorActivityLevel Activity { get; } = activity;
        public ReplicatorProgress Progress { get; } = progress;
        public Exception? Error { get; } = error;
    }

    public sealed class ReplicatorStatusChangedEventArgs(ReplicatorStatus status) : EventArgs
    {
        public ReplicatorStatus Status { get; } = status;
    }

    public sealed class ReplicatedDocument
    {
        internal ReplicatedDocument(string id, DocumentFlags flags, CouchbaseException? error)
        {
            Id = id;
            Flags = flags;
            Error = error;
        }

        public string Id { get; }
        public DocumentFlags Flags { get; }
        public CouchbaseException? Error { get; }

        public override string ToString() => $"ReplicatedDocument[ {Id}, {Flags}, {Error?.Message} ]";
    }

    public sealed class DocumentReplicationEventArgs : EventArgs
    {
        internal DocumentReplicationEventArgs(bool isPush, IReadOnlyList<ReplicatedDocument> documents)
        {
            IsPush = isPush;
            Documents = documents;
        }

        public bool IsPush { get; }
        public IReadOnlyList<ReplicatedDocument> Documents { get; }
    }

    /// <summary>
    /// Holds the configuration and reports the state of a replication that cannot reach its remote:
    /// Start moves to Connecting and then to Stopped with a network error; Stop moves to Stopped.
    /// </summary>
    public sealed class Replicator : IDisposable
    {
        private readonly object gate = new();
        private readonly List<ListenerToken> statusListeners = new();
        private readonly List<ListenerToken> documentListeners = new();

        public Replicator(ReplicatorConfiguration config)
        {
            Config = config;
        }

        public ReplicatorConfiguration Config { get; }
        public ReplicatorStatus Status { get; private set; } = new(ReplicatorActivityLevel.Stopped, default, null);

        /// <summary>
        /// resetCheckpoint is ignored here, whereas the library restarts replication from the first
        /// change when it is true. No connection is ever opened: listeners hear Connecting on the
        /// calling thread before Start returns, then Stopped with the network error from a
        /// thread-pool item.
        /// </summary>
        public void Start(bool resetCheckpoint)
        {
            SetStatus(new ReplicatorStatus(ReplicatorActivityLevel.Connecting, default, null));
            var target = (Config.Target as URLEndpoint)?.Url;
            ThreadPool.QueueUserWorkItem(_ =>
            {
                lock (gate)
                {
                    // If Stop ran before this item, the error is not reported and Status keeps
                    // what Stop set.
                    if (Status.Activity != ReplicatorActivityLevel.Connecting) return;
                }
                SetStatus(new ReplicatorStatus(ReplicatorActivityLevel.Stopped, default,
                    new CouchbaseNetworkException(CouchbaseException.NetworkUnreachable,
                        $"The remote {target} cannot be reached: this Couchbase Lite replacement has no Sync Gateway replication.")));
            });
        }

        public void Stop()
        {
            lock (gate)
            {
                if (Status.Activity == ReplicatorActivityLevel.Stopped) return;
            }
            SetStatus(new ReplicatorStatus(ReplicatorActivityLevel.Stopped, default, Status.Error));
        }

        private void SetStatus(ReplicatorStatus status)
        {
            List<ListenerToken> copy;
            lock (gate)
            {
                Status = status;
                copy = statusListeners.ToList();
            }
            foreach (var t in copy) ((EventHandler<ReplicatorStatusChangedEventArgs>)t.Handler)(this, new ReplicatorStatusChangedEventArgs(status));
        }

        public ListenerToken AddChangeListener(EventHandler<ReplicatorStatusChangedEventArgs> handler)
        {
            var token = new ListenerToken(handler);
            lock (gate) statusListeners.Add(token);
            return token;
        }

        /// <summary>
        /// Handlers added here are kept but never called in this stub, while the library calls them
        /// with the documents of each batch it pushes or pulls.
        /// </summary>
        public ListenerToken AddDocumentReplicationListener(EventHandler<DocumentReplicationEventArgs> handler)
        {
            var token = new ListenerToken(handler);
            lock (gate) documentListeners.Add(token);
            return token;
        }

        public void RemoveChangeListener(ListenerToken token)
        {
            lock (gate)
            {
                statusListeners.Remove(token);
                documentListeners.Remove(token);
            }
        }

        public void Dispose()
        {
            lock (gate)
            {
                statusListeners.Clear();
                documentListeners.Clear();
            }
        }
    }
}
