// Replacement for Couchbase Lite written for this tree (the package is not served): errors and the
// conflict types handed to a conflict resolver.
namespace Couchbase.Lite
{
    public enum CouchbaseLiteErrorType
    {
        CouchbaseLite,
        POSIX,
        SQLite,
        Fleece,
    }

    public class CouchbaseException : Exception
    {
        internal const int NotFound = 7, Conflict = 8, InvalidQuery = 23, NetworkUnreachable = 5003;

        internal CouchbaseException(CouchbaseLiteErrorType domain, int error, string message) : base(message)
        {
            Domain = domain;
            Error = error;
        }

        public CouchbaseLiteErrorType Domain { get; }
        public int Error { get; }
    }

    /// <summary>A failure to reach the remote end of a replication.</summary>
    public sealed class CouchbaseNetworkException : CouchbaseException
    {
        internal CouchbaseNetworkException(int error, string message) : base(CouchbaseLiteErrorType.CouchbaseLite, error, message) { }
    }

    public sealed class CouchbasePosixException : CouchbaseException
    {
        internal CouchbasePosixException(int error, string message) : base(CouchbaseLiteErrorType.POSIX, error, message) { }
    }

    public sealed class Conflict
    {
        internal Conflict(string documentID, Document? localDocument, Document? remoteDocument)
        {
            DocumentID = documentID;
            LocalDocument = localDocument;
            RemoteDocument = remoteDocument;
        }

        public string DocumentID { get; }
        public Document? LocalDocument { get; }
        public Document? RemoteDocument { get; }
    }

    public interface IConflictResolver
    {
        Document? Resolve(Conflict conflict);
    }
}
