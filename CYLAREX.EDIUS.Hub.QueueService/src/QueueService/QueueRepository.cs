/*
 * Exposes the queue repository to the host by building a core over the Couchbase Lite database,
 * disposing it when the application stops, and running batches of document operations off the
 * calling thread. Each InBatchItem call creates a new batch context. That context opens a database
 * batch, stores the context it receives and passes itself to the caller's action. Its document
 * methods then forward to the core along with that stored context.
 */
using CYLAREX.EDIUS.Hub.CBL;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;
using CYLAREX.EDIUS.Hub.Repository;
using Microsoft.AspNetCore.JsonPatch;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CYLAREX.EDIUS.Hub.QueueService;

public class CBLQueueRepository : IQueueRepository
{
    protected readonly ILogger<CBLQueueRepository> _logger;
    private CBLQueueRepositoryCore _core;
    private CancellationTokenRegistration _onStoppedRegist;

    public CBLQueueRepository(ILogger<CBLQueueRepository> logger, IHostApplicationLifetime appLifetime, ICBLFactory factory,
        ICBLLocationConfig locCfg, IHashService hashSvc, IDateTimeService dateTimeService)
    {
        _logger = logger;
        // Registering on ApplicationStopped frees the core even if Dispose is never called, and
        // Dispose removes the registration again.
        _onStoppedRegist = appLifetime.ApplicationStopped.Register(InternalDispose);
        _core = new CBLQueueRepositoryCore(logger, locCfg, factory, hashSvc, dateTimeService);
    }

    private void InternalDispose()
    {
        _core?.Dispose();
    }

    public void Dispose()
    {
        InternalDispose();
        _onStoppedRegist.Dispose();
    }

    public async Task InBatchItem(Action<IBatchContext> action)
    {
        var ctx = new CBLRepoBatchContext(_core);
        // The batch runs on a thread-pool thread and the action runs synchronously inside it, so
        // every call the action makes shares one batch context.
        await Task.Run( () => ctx.InBatch(action));
    }

    public async Task Initialize(CancellationToken stoppingToken)
    {
        await Task.Run(() => _core.Initialize(stoppingToken));
    }
}

public class CBLRepoBatchContext (CBLQueueRepositoryCore core) : IBatchContext
{
    protected ICBLBatchContext? _context;
    private CBLQueueRepositoryCore _core = core;

    public DateTime Modified { get; set; }

    /// <summary>
    /// The document methods rely on _context being set here, so they must be called from the action
    /// passed in; this InBatch doesn't set Modified.
    /// </summary>
    public void InBatch(Action<IBatchContext> action)
    {
        _core.DB.InBatch(context =>
        {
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
        var (result, origin, dbModel) = _core.PatchDocument(_context!, docId, docRev, patch);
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
        var (dbDoc, model) = _core.GetDocument<T>(docId, allowNotFound);
        // The returned wrapper owns the document and disposes it, and CBLRepoDocument.Dispose
        // tolerates a null Doc.
        return (new CBLRepoDocument(dbDoc!), model!);
    }

    public (IEnumerable<(IDbDocument document, T model)> docs, int total) SearchDocument<T>(ParameterSet? searchParams)
        where T : QueueDocument
    {
        return _core.QueryModels<T>(searchParams);
    }

    public (IQueueDBOperationResult result, T model) UpdateDocument<T>(IDbDocument? dbDoc, T model) where T : QueueDocument
    {
        // Only a CBLRepoDocument carries a Couchbase Lite document, so any other IDbDocument
        // becomes null here.
        var doc = (dbDoc as CBLRepoDocument)?.Doc;
        var (result, dbModel) = _core.UpdateDocument(_context!, doc!, model);
        return (result, dbModel);
    }
}
