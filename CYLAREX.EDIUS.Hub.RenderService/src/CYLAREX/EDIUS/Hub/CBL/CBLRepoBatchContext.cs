/*
 * Runs a caller's action inside one database batch and gives that action this object as its
 * IBatchContext<T>. InBatchAsync opens the batch through core.DB, stamps Modified with the current
 * UTC time, stores the batch's context, then calls the action. The create, update, patch and
 * delete methods pass that stored context to the core and unpack its tuple results. Get, search
 * and count call the core without the batch context.
 */
using Couchbase.Lite;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;
using Microsoft.AspNetCore.JsonPatch;

namespace CYLAREX.EDIUS.Hub.CBL;

public class CBLRepoBatchContext<T> : IBatchContext<T> where T : RenderServiceDocument
{
    /// <summary>
    /// Set on each batch callback and read by the write methods. It stays null until InBatchAsync's
    /// callback runs, so those methods are meant to be called from inside the action.
    /// </summary>
    protected ICBLBatchContext? context;
    private CBLRenderServiceRepositoryCore core;

    public CBLRepoBatchContext(CBLRenderServiceRepositoryCore core)
    {
        this.core = core;
    }

    public Task InBatchAsync(Action<IBatchContext<T>> action)
    {
        return core.DB.InBatchAsync((ICBLBatchContext context) =>
        {
            // Stamped once per batch, so every update and patch made in the same action passes the
            // same time to the core.
            Modified = DateTime.UtcNow;
            this.context = context;
            action(this);
        });
    }

    public DateTime Modified { get; set; }

    public IJobDBOperationResult CreateDocument(T model)
    {
        var ret = core.CreateDocument(context!, model);
        return ret.Item1;
    }

    public (IJobDBOperationResult, T) UpdateDocument(IDbDocument dbDoc_, T model)
    {
        // The cast gives null for any IDbDocument that is not a CBLRepoDocument, and the core then
        // receives a null document.
        var dbDoc = dbDoc_ as CBLRepoDocument;
        var ret = core.UpdateDocument<T>(context!, Modified, dbDoc?.Doc, model);
        return (ret.Item1, ret.Item2);
    }

    public (IJobDBOperationResult, T oldModel, T newModel) PatchDocument(string docId, string docRev, JsonPatchDocument<T> patch)
    {
        var ret = core.PatchDocument<T>(context!, Modified, docId, docRev, patch);
        return (ret.Item1, ret.Item2, ret.Item3);
    }

    public IJobDBOperationResult DeleteDocument(IDbDocument dbDoc_, T model)
    {
        var dbDoc = dbDoc_ as CBLRepoDocument;
        return core.DeleteDocument<T>(context!, dbDoc?.Doc, model);
    }

    public (IJobDBOperationResult, T) DeleteDocument(string docId)
    {
        var ret = core.DeleteDocument<T>(context!, docId);
        return (ret.Item1, ret.Item2);
    }

    public (IDbDocument?, T?) GetDocument(string docId)
    {
        var (doc, model) = core.GetDocument<T>(docId, false);
        return (new CBLRepoDocument(doc), model);
    }

    public ValueTuple<IEnumerable<ValueTuple<IDbDocument, T>>, int> SearchDocument(ParameterSet searchParams)
    {
        return core.QueryModels<T>(searchParams);
    }

    public int CountDocument(ParameterSet searchParams)
    {
        return core.QueryCount<T>(searchParams);
    }
}
