/*
 * Adapts a Couchbase Lite queue database to the hub's repository interfaces. CBLQueueRepository
 * owns a CBLQueueRepositoryCore and ties its disposal to host shutdown. Each InBatchItem call
 * builds a CBLRepoBatchContext, which opens a database batch and passes the caller's create,
 * patch, update and delete calls to the core together with that batch, while reads go straight to
 * the core. Operation results carry Couchbase sequence numbers, which PatchChange copies into a
 * Change.
 */
using CYLAREX.EDIUS.Hub.CBL.Search;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;
using CYLAREX.EDIUS.Hub.Repository;
using Microsoft.AspNetCore.JsonPatch;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CYLAREX.EDIUS.Hub.CBL
{
    /// <summary>
    /// Lets callers hold and dispose a fetched Couchbase document through IDbDocument; the wrapped
    /// document is null when a lookup allowed a missing id, and Dispose tolerates that.
    /// </summary>
    public class CBLRepoDocument : IDbDocument
    {
        public Couchbase.Lite.Document Doc { get; }
        public CBLRepoDocument(Couchbase.Lite.Document dbDoc)
        {
            Doc = dbDoc;
        }
        public void Dispose()
        {
            Doc?.Dispose();
        }
    }

    public class CBLQueueRepository : IQueueRepository, IDisposable
    {
        protected readonly ILogger<CBLQueueRepository> _logger;
        private CBLQueueRepositoryCore _core;
        private CancellationTokenRegistration _onStoppedRegist;
        public CBLQueueRepository(ILogger<CBLQueueRepository> logger, IHostApplicationLifetime appLifetime, ICBLFactory factory, ICBLLocationConfig locCfg, IHashService hashSvc, IDateTimeService dateTimeService)
        {
            _logger = logger;
            // InternalDispose runs when the host stops as well as from Dispose, so the core is
            // released even if this repository is never disposed explicitly.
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
            // Unhooks the shutdown callback after the core has been disposed.
            _onStoppedRegist.Dispose();
        }

        public Task InBatchItem(Action<IBatchContext> action)
        {
            // A fresh context per call keeps each batch's captured Couchbase context separate from
            // other batches.
            var context = new CBLRepoBatchContext(_core);
            // The batch runs on a thread-pool thread, and the returned task completes once InBatch
            // returns.
            return Task.Run(() => context.InBatch(action));
        }
        public Task Initialize(CancellationToken stoppingToken)
        {
            // This must finish before any batch starts, because the core opens the database that
            // InBatch uses here.
            return Task.Run(() => _core.Initialize(stoppingToken));
        }

    }

    /// <summary>
    /// Write methods forward the batch context captured in InBatch, so they belong inside the
    /// action passed there; GetDocument and SearchDocument read through the core without it.
    /// </summary>
    public class CBLRepoBatchContext : IBatchContext
    {
        protected ICBLBatchContext _context;
        private CBLQueueRepositoryCore _core;

        public DateTime Modified { get; set; }

        public CBLRepoBatchContext(CBLQueueRepositoryCore core)
        {
            _core = core;
        }
        public void InBatch(Action<IBatchContext> action)
        {
            _core.DB.InBatch(context =>
            {
                // Stored before the action runs so that the write calls made from the action pass
                // this batch on to the core.
                _context = context;
                action.Invoke(this);
            });
        }
        public (IQueueDBOperationResult, T) CreateDocument<T>(T model) where T : QueueDocument
        {
            var ret = _core.CreateDocument(_context, model);
            return (ret.Item1, ret.Item2);
        }
        public (IQueueDBOperationResult, T, T) PatchDocument<T>(string docId, string docRev, JsonPatchDocument<T> patch) where T : QueueDocument
        {
            var ret = _core.PatchDocument(_context, docId, docRev, patch);
            return (ret.Item1, ret.Item2, ret.Item3);
        }
        public (IQueueDBOperationResult, T) DeleteDocument<T>(string docId) where T : QueueDocument
        {
            var ret = _core.DeleteDocument<T>(_context, docId);
            return (ret.Item1, ret.Item2);
        }
        public (IDbDocument, T) GetDocument<T>(string docId, bool allowNotFound) where T : QueueDocument
        {
            var ret = _core.GetDocument<T>(docId, allowNotFound);
            var doc = ret.Item1;
            var model = ret.Item2;
            // Wraps even a null document from an allowed missing id, so callers always get an
            // IDbDocument whose Doc may be null.
            return (new CBLRepoDocument(doc), model);
        }
        public (IEnumerable<(IDbDocument, T)>, int) SearchDocument<T>(ParameterSet searchParams) where T : QueueDocument
        {
            return _core.QueryModels<T>(searchParams);
        }
        public (IQueueDBOperationResult, T) UpdateDocument<T>(IDbDocument dbDoc, T model) where T : QueueDocument
        {
            // An IDbDocument that is not a CBLRepoDocument reaches the core as a null document.
            var ret = _core.UpdateDocument(_context, (dbDoc as CBLRepoDocument)?.Doc, model);
            return (ret.Item1, ret.Item2);
        }

    }
    public class CBLRepoOperationResult : IQueueDBOperationResult
    {
        public bool Modified { get; }
        public long? SequenceNumber { get; }
        public CBLRepoOperationResult(bool modified, ulong? sequenceNumber = null)
        {
            Modified = modified;
            // The unsigned Couchbase sequence is cast to the signed type the interface exposes,
            // and null stays null.
            SequenceNumber = sequenceNumber == null ? null : (long)(sequenceNumber.Value);
        }

        /// <summary>
        /// Replaces change.cblSequenceNumbers with one entry per result, in result order: the
        /// sequence of each CBL result and null for any other. A CBL result with sequence 7
        /// followed by a non-CBL result gives [7, null].
        /// </summary>
        public void PatchChange(IList<IDbOperationResult> results, Change change)
        {
            change.cblSequenceNumbers = new List<long?>(results.Count());
            foreach (var res in results)
            {
                if (res is CBLRepoOperationResult seqRes)
                {
                    change.cblSequenceNumbers.Add(seqRes.SequenceNumber);
                }
                else
                {
                    change.cblSequenceNumbers.Add(null);
                }
            }
        }
    }
}
