/*
 * Creates, reads, updates, patches, deletes and searches queue job documents in one Couchbase Lite
 * database, and supplies a batch context that sends those calls through one shared database batch.
 * Writes go through the ICBLBatchContext that CBLDatabase.InBatch hands out, while reads go
 * straight to the database. Updates and patches both use _UpdateDocument, which keeps the stored
 * created stamp, applies the batch's modified time and saves through _SaveDocument. Callers own
 * every Document they get back and must dispose it.
 */
using Couchbase.Lite;
using Couchbase.Lite.Query;
using CYLAREX.EDIUS.Hub.CBL;
using CYLAREX.EDIUS.Hub.CBL.Query;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;
using CYLAREX.EDIUS.Hub.Repository;
using Microsoft.AspNetCore.JsonPatch;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYLAREX.EDIUS.Hub.QueueService;

public class QueueJobRepositoryCore (ILogger logger, CBLDatabase database, IDateTimeService dateTimeService,
    string queueName,  List<QueueSchema> schemas)
    : IDisposable
{
    protected readonly ILogger _logger = logger;
    protected CBLDatabase _database = database;
    protected IDateTimeService _dateTimeService = dateTimeService;

    protected string _queueName = queueName;
    protected List<QueueSchema> _schemas = schemas;

    public string QueueName => _queueName;
    public List<QueueSchema> Schemas => _schemas;
    public CBLDatabase DB => _database;

    public void Dispose()
    {
        _database?.Dispose();
    }

    public (Document? document, T? model) GetDocument<T>(string docId, bool allowNotFound)
        where T : QueueDocument
    {
        // An empty id is rejected before the database is touched, and a missing document becomes
        // (null, null) only when allowNotFound is true.
        if (string.IsNullOrEmpty(docId))
        {
            throw new EHubException(EHubError.InvalidArg);
        }

        var dbDoc = _database.GetDocument(docId);

        if (dbDoc == null)
        {
            if (allowNotFound) 
            {
                return (default, default);
            }
            else 
            {
                throw new EHubException(EHubError.NotFound);
            }
        }

        var model = dbDoc.CBLDocToModel<T>();

        return (dbDoc, model);
    }

    public (CBLRepoOperationResult result, T model) CreateDocument<T>(ICBLBatchContext context, T model)
        where T : QueueDocument
    {
        // created and modified get the same instant from the date service, so a new document
        // starts with equal stamps.
        model.created = model.modified = _dateTimeService.UtcNow;
        var muDoc = model.ToCBLDocument<T>();
        // There is no former model, so default is passed in; _SaveDocument returns that former
        // value, which is ignored here in favour of model.
        var r = _SaveDocument(context, muDoc, default, model);
        return (r.result, model);
    }

    private (CBLRepoOperationResult result, T model) _SaveDocument<T>(ICBLBatchContext context, MutableDocument muDoc, T formerModel, T model)
        where T : QueueDocument
    {
        context.Save(muDoc, formerModel, model, (MutableDocument _) =>
        {
            model.id = muDoc.Id;
            model.rev = muDoc.RevisionID;
        });

        // Sequence is read once context.Save returns. The tuple returns formerModel rather than
        // model, so update callers get the state from before the write.
        var result = new CBLRepoOperationResult(true, muDoc.Sequence);
        return (result, formerModel);
    }

    public (CBLRepoOperationResult result, T model) DeleteDocument<T>(ICBLBatchContext context, string docId)
        where T : QueueDocument
    {
        var (dbDoc, model) = GetDocument<T>(docId, false);

        using (dbDoc)
        {
            var result = DeleteDocument(context, dbDoc!, model);
            return (result, model);
        }
    }

    public CBLRepoOperationResult DeleteDocument<T>(ICBLBatchContext context, Document? dbDoc, T model) 
        where T : QueueDocument
    {
        if (dbDoc == null)
        {
            throw new ArgumentException();
        }

        context.Delete(dbDoc, model, null);

        var result = new CBLRepoOperationResult(true, dbDoc.Sequence);
        return result;
    }

    public (CBLRepoOperationResult result, T model) UpdateDocument<T>(ICBLBatchContext context
        , DateTime ctxModified, Document dbDoc, T model) where T : QueueDocument
    {
        // A null or empty rev skips the check, so a caller can update without optimistic
        // concurrency; for example, rev 2-ab against a stored 3-cd throws Conflict.
        if (!string.IsNullOrEmpty(model.rev) && dbDoc.RevisionID != model.rev)
        {
            throw new EHubException(EHubError.Conflict, $"Revision '{model.rev}' is not matched.");
        }

        return _UpdateDocument(context, ctxModified, dbDoc, model);
    }

    private (CBLRepoOperationResult result, T model) _UpdateDocument<T>(ICBLBatchContext context, DateTime ctxModified,
        Document dbDoc, T model) where T : QueueDocument
    {
        // The stored state is read back so that created survives whatever value the caller put on
        // model, and so it can be returned as the former model.
        var toDbModel = dbDoc.CBLDocToModel<T>();

        if (toDbModel.created.HasValue)
        {
            model.created = toDbModel.created;
        }
        model.modified = ctxModified;

        // Writing onto dbDoc.ToMutable makes the save a new revision of the same document id.
        var muDoc = model.ToCBLDocument<T>(dbDoc.ToMutable());

        try
        {
            return _SaveDocument(context, muDoc, toDbModel, model);
        }
        finally
        {
            muDoc?.Dispose();
        }
    }

    public (CBLRepoOperationResult result, T origin, T model) PatchDocument<T>(ICBLBatchContext context
        , DateTime ctxModified, string? docId, string? docRev, JsonPatchDocument<T> patch) where T : QueueDocument
    {
        var (dbDoc, origin) = GetDocument<T>(docId!, false);

        // The fetched Document is disposed when the method exits, including when the Conflict or
        // InvalidArg exceptions below are thrown.
        using var repoDoc = dbDoc!;

        if (!string.IsNullOrEmpty(docRev) && dbDoc!.RevisionID != docRev)
        {
            throw new EHubException(EHubError.Conflict, $"Revision '{docRev}' is not matched.");
        }

        // ApplyPatch changes origin in place and returns the same object, so origin and model are
        // one instance here.
        var model = ApplyPatch(origin!, patch);

        var (result, former) = _UpdateDocument(context, ctxModified, dbDoc!, model);

        // former is the model read from storage before saving, so the returned origin shows the
        // pre-patch state even though origin itself was patched.
        return (result, former, model);
    }

    private T ApplyPatch<T>(T model, JsonPatchDocument<T> patch) where T : QueueDocument
    {
        string? orgDocId = model.id;

        patch.ApplyTo(model);

        // A patch that changes the id, or leaves it null, throws InvalidArg; the model is already
        // altered in memory but nothing has been saved.
        if (model.id != orgDocId || model.id == null)
        {
            throw new EHubException(EHubError.InvalidArg);
        }

        return model;
    }

    internal (IEnumerable<(IDbDocument document, T model)> pairs, int total) QueryModels<T>(
        ParameterSet? searchParams)
        where T : QueueDocument
    {
        var view = _database.GetView(_queueName);
        SearchInfoProvider searchInfoProvider = new SearchInfoProvider(_schemas);
        // Null searchParams, or a null query or orderBy, gives a null expression or ordering,
        // which is passed to the view as null.
        var expression = (searchParams?.query)?.ToExpression(searchInfoProvider);
        var ordering = searchParams?.orderBy?.ToOrdering(searchInfoProvider);
        var docs = view.QueryDocIds(expression, ordering, null, searchParams?.startAt,
            searchParams?.maxResults)
            .Select(x => GetDocument<T>(x, false));
        // total counts all rows matching the expression and ignores startAt and maxResults, so it
        // can exceed the number of documents yielded.
        var total = view.CountRows(expression);

        // Each yielded pair owns a new Document through CBLRepoDocument, which the consumer must
        // dispose.
        return (docs.Select(x => ((IDbDocument)new CBLRepoDocument(x.document!), x.model!)), total);
    }

    internal int QueryCount<T>(ParameterSet? searchParams)
        where T : RenderServiceDocument
    {
        var view = _database.GetView(_queueName);
        SearchInfoProvider searchInfoProvider = new SearchInfoProvider(_schemas);
        var expression = (searchParams?.query)?.ToExpression(searchInfoProvider);
        return view.CountRows(expression);
    }
}

public class CBLQueueJobRepoBatchContext (QueueJobRepositoryCore core) : IBatchContext
{
    protected ICBLBatchContext? _context;
    private QueueJobRepositoryCore _core = core;

    public DateTime Modified { get; set; }

    /// <summary>
    /// _context is valid only inside the action, so document methods called outside InBatch pass a
    /// null context to the core.
    /// </summary>
    public void InBatch(Action<IBatchContext> action)
    {
        _core.DB.InBatch(context =>
        {
            // Modified uses UTC, like the created stamp in CreateDocument. Every update
            // in one batch shares this single value.
            Modified = DateTime.UtcNow;
            _context = context;
            action(this);
        });
    }

    public (IQueueDBOperationResult result, T model) CreateDocument<T>(T model) where T : QueueDocument
    {
        var (result, dbModel) = _core.CreateDocument(_context!, model);
        return (result, dbModel);
    }

    public (IQueueDBOperationResult result, T origin, T model) PatchDocument<T>(string docId, string docRev
        , JsonPatchDocument<T> patch) where T : QueueDocument
    {
        var (result, origin, dbModel) = _core.PatchDocument(_context!, Modified, docId, docRev, patch);
        return (result, origin, dbModel);
    }

    public (IQueueDBOperationResult result, T model) DeleteDocument<T>(string docId)
        where T : QueueDocument
    {
        var (result, model) = _core.DeleteDocument<T>(_context!, docId);
        return (result, model);
    }

    public (IDbDocument document, T model) GetDocument<T>(string docId, bool allowNotFound)
        where T : QueueDocument
    {
        // Reads skip the batch context and go straight to the database; with allowNotFound true, a
        // missing document comes back as a wrapper around null.
        var (dbDoc, model) = _core.GetDocument<T>(docId, allowNotFound);
        return (new CBLRepoDocument(dbDoc!), model!);
    }

    public (IEnumerable<(IDbDocument document, T model)> docs, int total) SearchDocument<T>(ParameterSet? searchParams)
        where T : QueueDocument
    {
        return _core.QueryModels<T>(searchParams);
    }

    public (IQueueDBOperationResult result, T model) UpdateDocument<T>(IDbDocument? dbDoc, T model) where T : QueueDocument
    {
        var doc = (dbDoc as CBLRepoDocument)?.Doc;
        // The model returned here is the stored state from before this update, because
        // _SaveDocument hands back the former model.
        var (result, dbModel) = _core.UpdateDocument(_context!, Modified, doc!, model);
        return (result, dbModel);
    }
}
