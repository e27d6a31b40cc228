namespace CYLAREX.EDIUS.Hub.Repository;

/// <summary>
/// Handle of a document read from the database, held by callers outside the database layer and
/// handed back to it on update or delete. Disposing it releases the document.
/// </summary>
public interface IDbDocument : IDisposable
{
}
