/*
 * Wraps a Couchbase Lite listener token so that a collection change listener, a replicator status
 * listener or a document replication listener can be removed by disposing the wrapper.
 * CBLListenerTokenList collects several wrappers and disposes them together.
 */
using Couchbase.Lite;
using Couchbase.Lite.Sync;
using System;
using System.Collections.Generic;

namespace CYLAREX.EDIUS.Hub.CBL;

public class CBLListenerToken : IDisposable
{
    private CBLDatabase? db;
    private Replicator? repl;
    private ListenerToken token;

    public CBLListenerToken(CBLDatabase db, EventHandler<CollectionChangedEventArgs> handler)
    {
        this.db = db;
        token = db.RawCollection.AddChangeListener(handler)!;
    }

    public CBLListenerToken(Replicator repl, EventHandler<ReplicatorStatusChangedEventArgs> handler)
    {
        this.repl = repl;
        token = repl.AddChangeListener(handler)!;
    }

    public CBLListenerToken(Replicator repl, EventHandler<DocumentReplicationEventArgs> handler)
    {
        this.repl = repl;
        token = repl.AddDocumentReplicationListener(handler)!;
    }

    /// <summary>
    /// Each source reference is cleared after its listener is removed, so a second Dispose call
    /// removes nothing.
    /// </summary>
    public void Dispose()
    {
        if (db != null)
        {
            db.RawCollection.RemoveChangeListener(token);
            db = null;
        }

        if (repl != null)
        {
            repl.RemoveChangeListener(token);
            repl = null;
        }
    }
}

public class CBLListenerTokenList : IDisposable
{
    private List<CBLListenerToken> tokens = new();

    public void Add(CBLListenerToken token)
    {
        tokens.Add(token);
    }

    public void Dispose()
    {
        // Clearing after disposal lets the list be reused and keeps a later Dispose from reaching
        // the same tokens again.
        tokens.ForEach(x => x.Dispose());
        tokens.Clear();
    }
}
