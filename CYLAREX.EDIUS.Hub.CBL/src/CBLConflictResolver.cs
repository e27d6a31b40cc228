/*
 * Lets a caller-supplied callback decide each Couchbase Lite document conflict and writes a trace
 * log of the outcome. Resolve wraps the library's Conflict in a CBLConflict and hands it to
 * onResolve. The callback can add notes with CBLConflict.Log, and those notes are appended to the
 * trace entry. If the callback throws, the entry is marked Pending, onPending runs and the
 * exception propagates unchanged.
 */
using Couchbase.Lite;
using Microsoft.Extensions.Logging;

namespace CYLAREX.EDIUS.Hub.CBL;

public class CBLConflictResolver : IConflictResolver
{
    private ILogger logger;
    private CBLDatabase db;
    private Func<ICBLConflict, Document?> onResolve;
    private Action<Conflict>? onPending;

    public CBLConflictResolver(ILogger logger, CBLDatabase db, Func<ICBLConflict, Document?> onResolve, Action<Conflict>? onPending)
    {
        this.logger = logger;
        this.db = db;
        this.onResolve = onResolve;
        this.onPending = onPending;
    }

    public Document? Resolve(Conflict conflict)
    {
        // A side that is missing has a null revision ID, so its line is written empty.
        var log = new System.Text.StringBuilder(1024)
            .Append("ConflictResolver.Resolve: Id=").AppendLine(conflict.DocumentID)
            .Append("Local=")
            .AppendLine(conflict.LocalDocument?.RevisionID)
            .Append("Remote=")
            .AppendLine(conflict.RemoteDocument?.RevisionID);

        var cflt = new CBLConflict(conflict);
        try
        {
            var dstDoc = onResolve(cflt);

            var resultText = dstDoc?.RevisionID;
            // The outcome label works like this: a null result is logged as ToBeDeleted. A
            // returned document with a null or empty RevisionID is logged as Customized. Any other
            // result, such as the local or remote document returned as is, is logged by its
            // revision ID.
            if (dstDoc == null)
            {
                resultText = "ToBeDeleted";
            }
            else if (string.IsNullOrEmpty(dstDoc.RevisionID))
            {
                resultText = "Customized";
            }

            log.Append("Resolved=").AppendLine(resultText);

            log.AppendLine(cflt.LogToString());

            logger.LogTrace(log.ToString());

            return dstDoc;
        }
        catch
        {
            log.AppendLine("Pending");

            log.AppendLine(cflt.LogToString());

            logger.LogTrace(log.ToString());

            onPending?.Invoke(conflict);

            // The exception is rethrown after onPending so the replicator still sees the
            // resolution failure.
            throw;
        }
    }
}

/// <summary>
/// Gives the callback a read-only view of the conflict plus its own log buffer. The buffer is
/// created only on the first Log call, so LogToString yields an empty string when nothing was
/// logged.
/// </summary>
class CBLConflict(Conflict conflict) : ICBLConflict
{
    private Conflict conflict = conflict;
    private System.Text.StringBuilder? logMessage;

    public string DocumentID => conflict.DocumentID;
    public Document? LocalDocument => conflict.LocalDocument;
    public Document? RemoteDocument => conflict.RemoteDocument;

    public void Log(string message)
    {
        if (logMessage == null)
        {
            logMessage = new System.Text.StringBuilder();
        }

        // Messages are concatenated with no separator, so callers must add their own line breaks.
        logMessage.Append(message);
    }

    public string LogToString() => logMessage?.ToString() ?? string.Empty;
}
