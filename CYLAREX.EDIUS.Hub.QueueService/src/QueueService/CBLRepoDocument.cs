/*
 * Wraps a Couchbase Lite document so callers can hold it and dispose it through IDbDocument.
 */
using CYLAREX.EDIUS.Hub.Repository;
using Couchbase.Lite;

namespace CYLAREX.EDIUS.Hub.QueueService;

public class CBLRepoDocument(Document dbDoc) : IDbDocument
{
    public Document Doc { get; } = dbDoc;

    public void Dispose()
    {
        Doc?.Dispose();
    }
}
