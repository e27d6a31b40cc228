/*
 * Wraps a Couchbase Lite database and its default collection, keeping a cached last sequence
 * number and a list of map views that must mirror the stored documents. Save and delete calls
 * update the cached sequence, and the document-updated and document-deleted hooks push each change
 * into the views and advance that sequence. InBatch runs caller work inside a database batch,
 * using a batch context when views exist and restoring the cached sequence if the work fails. The
 * recovery methods rescan documents by ascending sequence and feed them to one background task for
 * each view through bounded queues. CreateIndexes reconciles the collection's indexes against
 * configured definitions that carry a per-subname prefix.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Couchbase.Lite;
using Couchbase.Lite.Query;
using Microsoft.Extensions.Logging;

namespace CYLAREX.EDIUS.Hub.CBL
{
    /// <summary>
    /// ConvertToModel must be assigned before views are added, since view updates and recovery turn
    /// documents into models through it.
    /// </summary>
    public class CBLDatabase : IDisposable
    {
        private ILogger<CBLDatabase> logger;
        private Database db;
        private Couchbase.Lite.Collection collection;
        /// <summary>
        /// Null until first read; GetLastSequence then loads it from the database once and caches
        /// it.
        /// </summary>
        private long? lastSequence;
        /// <summary>
        /// Guards every read and write of lastSequence.
        /// </summary>
        private object lastSequenceLock;
        private List<CBLMapView> views;
        /// <summary>
        /// Maps an explicitly configured index name to its prefixed collection index name; stays
        /// null until CreateIndexes runs.
        /// </summary>
        private Dictionary<string, string> indexNames;
        /// <summary>
        /// Null until the first registration; when present, verification only checks documents that
        /// every filter accepts.
        /// </summary>
        private HashSet<VerifyViewFilterHandler>? verifyViewFilters;
        /// <summary>
        /// Count of one, so InBatchAsync callers run their batches one at a time.
        /// </summary>
        private SemaphoreSlim? batchSem;
        public CBLDatabase(ILogger<CBLDatabase> logger, Database db)
        {
            this.logger = logger;
            this.db = db;
            lastSequenceLock = new object();
            batchSem = new SemaphoreSlim(1);
            this.views = new List<CBLMapView>();
            this.collection = db.GetDefaultCollection();
        }
        public void Dispose()
        {
            // Taken at once: the owners may dispose from two threads (host stop and container
            // disposal), and only one of them closes the database.
            var d = Interlocked.Exchange(ref db, null);
            if (d != null)
            {
                views.ForEach(x => x.Dispose());
                collection?.Dispose();
                collection = null;
                d.Close();
                d.Dispose();
            }
        }
        /// <summary>
        /// Unlike Dispose, this keeps the db reference and leaves the views undisposed.
        /// </summary>
        public void Close()
        {
            collection?.Dispose();
            collection = null;
            db.Close();
        }
        /// <summary>
        /// Clears db afterwards, so a later Dispose finds nothing left to close.
        /// </summary>
        public void Delete()
        {
            collection?.Dispose();
            collection = null;
            db.Delete();
            db = null;
        }
        /// <summary>
        /// Deletes the database, then opens a fresh one through Utility.OpenDatabase and rebinds
        /// the default collection; the view list is kept as is.
        /// </summary>
        public void DeleteAndNew()
        {
            collection?.Dispose();
            collection = null;
            db.Delete();
            db = Utility.OpenDatabase(db.Name, db.Config);
            collection = db.GetDefaultCollection();
        }
        public Database RawDB => db;
        public Couchbase.Lite.Collection RawCollection => collection;
        public string Name => db.Name;
        /// <summary>
        /// Query source over the default collection, used by the recovery, verification and
        /// tombstone queries.
        /// </summary>
        public IDataSourceAs Source => DataSource.Collection(collection);
        public string ResultAll => collection.Name;
        public Func<Document, object> ConvertToModel { get; set; }
        public Func<object, Document> ConvertToDocument { get; set; }

        /// <summary>
        /// Returns null for a null document without calling ConvertToModel.
        /// </summary>
        public object DocumentToModel(Document doc)
        {
            if (doc != null) return ConvertToModel(doc);
            return null;
        }
        public Document ModelToDocument(object model)
        {
            if (model != null) return ConvertToDocument(model);
            return null;
        }

        public delegate bool VerifyViewFilterHandler(string docId);
        /// <summary>
        /// The returned disposable removes the handler again. Because the set holds each delegate
        /// once, registering the same delegate twice and disposing either result removes it.
        /// </summary>
        public IDisposable RegisterVerifyViewFilter(VerifyViewFilterHandler handler)
        {
            if (verifyViewFilters == null)
            {
                verifyViewFilters = new HashSet<VerifyViewFilterHandler>();
            }
            verifyViewFilters.Add(handler);
            return new ScopedDisposable(() => { verifyViewFilters.Remove(handler); });
        }
        /// <summary>
        /// The first call queries the database; after that the cached value is returned until
        /// SetLastSequence or AdvanceLastSequence replaces it.
        /// </summary>
        internal long GetLastSequence()
        {
            lock (lastSequenceLock)
            {
                if (!lastSequence.HasValue)
                {
                    lastSequence = Utility.QueryLastSequence(db);
                }
                return lastSequence.Value;
            }
        }
        internal void SetLastSequence(long sequence)
        {
            lock (lastSequenceLock)
            {
                this.lastSequence = sequence;
            }
        }
        /// <summary>
        /// Never lowers the value: with 50 cached, advancing to 40 keeps 50, and advancing to 60
        /// stores 60. The nested GetLastSequence call re-enters the same lock on this thread and
        /// loads the value if it was never read.
        /// </summary>
        internal void AdvanceLastSequence(long sequence)
        {
            lock (lastSequenceLock)
            {
                this.lastSequence = Math.Max(GetLastSequence(), sequence);
            }
        }
        public IReadOnlyList<CBLMapView> GetViews()
        {
            return views;
        }
        public CBLMapView GetView(string viewName)
        {
            return views.Find(x => x.Name == viewName);
        }
        /// <summary>
        /// Rejects the view while ConvertToModel is unset, because every later view update converts
        /// documents through it.
        /// </summary>
        public void AddView(CBLMapView view)
        {
            if (ConvertToModel == null) throw new Exception();
            views.Add(view);
        }
        /// <summary>
        /// Each view reports its indexed sequence through ResetIfInconsistent against the
        /// database's last sequence, and any view that is behind gets rebuilt.
        /// </summary>
        public void RecoverView(Action<int, int> onProgress, System.Threading.CancellationToken cancelToken)
        {
            var masterLastSequence = GetLastSequence();
            _RecoverView(masterLastSequence, view => view.ResetIfInconsistent(masterLastSequence), onProgress, cancelToken);
        }

        /// <summary>
        /// Creates a task for each view whose indexed sequence is below masterLastSequence, then
        /// scans from the lowest such sequence. Example: master 100, view A at 100, B at 70, C at
        /// 40: A is skipped, the scan reads rows above 40, rows 41–70 reach only C, and rows 71
        /// onward reach B and C.
        /// </summary>
        private void _RecoverView(long masterLastSequence, Func<CBLMapView, long> getIndexedSequence, Action<int, int> onProgress, System.Threading.CancellationToken cancelToken)
        {
            var minLastSequence = masterLastSequence;
            using (var tasks = new RecoverViewTaskList())
            {
                foreach (var view in views)
                {
                    var lastSequence = getIndexedSequence(view);
                    if (lastSequence < masterLastSequence)
                    {
                        tasks.Add(new RecoverViewTask(view, lastSequence));
                        minLastSequence = Math.Min(minLastSequence, lastSequence);
                    }
                }
                if (tasks.Count > 0)
                {
                    var msg = $"DB {db.Name}: Recreating index";
                    StringBuilder msgBuilder = new StringBuilder().AppendLine($"{msg} from {minLastSequence} to {masterLastSequence} ...");
                    msgBuilder = tasks.Aggregate(msgBuilder, (a, x) => a.AppendLine($" {x.View.Name}: from {x.LastSequence} ..."));
                    logger?.LogWarning(msgBuilder.ToString());
                    var stopWatch = Stopwatch.StartNew();
                    IExpression lastSequenceCond = Meta.Sequence.GreaterThan(Expression.Long(minLastSequence));
                    // For any row one of the two branches holds, so this filter keeps both deleted
                    // and live documents; the loop reads the deleted flag from each row.
                    IExpression notDeletedCondition = Meta.IsDeleted.Or(Meta.IsDeleted.NotEqualTo(Expression.Boolean(true)));
                    onProgress?.Invoke(0, 0);
                    Func<IExpression, int> getTotal = exp =>
                    {
                        using (var q = QueryBuilder.Select(SelectResult.Expression(Function.Count(Meta.ID)))
                            .From(Source)
                            .Where(exp))
                        {
                            var result = q.Execute().AllResults();
                            return result.Count > 0 ? result[0].GetInt(0) : 0;
                        }
                    };
                    // The first count covers rows up to minLastSequence, which are already
                    // indexed, and serves as the progress baseline. The second count covers the
                    // rows that will be rescanned; progress is reported as baseline plus processed
                    // out of both counts together.
                    var notDeletedTotal = getTotal(Meta.Sequence.GreaterThan(Expression.Long(0))
                        .And(Meta.Sequence.LessThanOrEqualTo(Expression.Long(minLastSequence)))
                        .And(notDeletedCondition));
                    var deletedTotal = getTotal(lastSequenceCond.And(notDeletedCondition));
                    // Logs about five times per run but no more often than every 1000 rows. A
                    // total of 20000 gives 4000, and a total of 3000 gives 1000.
                    int progressThreshold = Math.Max(1000, (notDeletedTotal + deletedTotal) / 5);
                    using (var q = QueryBuilder.Select(new[] { Meta.ID, Meta.IsDeleted, Meta.Sequence }.Select(x => SelectResult.Expression(x)).ToArray()).From(Source)
                        .Where(lastSequenceCond.And(notDeletedCondition))
                        .OrderBy(Ordering.Expression(Meta.Sequence).Ascending()))
                    {
                        var rs = q.Execute();
                        int progress = 0;
                        foreach (var result in rs)
                        {
                            // Cancelling only ends the scan. The end markers are still pushed and
                            // the workers awaited, and the throw comes afterwards.
                            if (cancelToken.IsCancellationRequested) break;
                            var resultId = result.GetString("id");
                            var resultSeq = result.GetLong("sequence");
                            var resultDeleted = result.GetBoolean("deleted");
                            var recovDoc = new RecoverViewDoc
                            {
                                id = resultId,
                                sequence = resultSeq,
                                deleted = resultDeleted,
                            };
                            // Deleted rows carry no model; views receive them with a null model
                            // and the deleted flag set.
                            if (!resultDeleted)
                            {
                                using (var doc = GetDocument(resultId))
                                {
                                    recovDoc.model = DocumentToModel(doc);
                                }
                            }
                            // Each task receives only rows newer than its own indexed sequence,
                            // and the same RecoverViewDoc instance goes into every matching queue.
                            foreach (var x in tasks.Where(x => x.LastSequence < resultSeq))
                            {
                                x.Queue.Push(recovDoc);
                            }
                            progress++;
                            if (progress % progressThreshold == 0)
                            {
                                logger?.LogInformation($"{msg}: ({notDeletedTotal + progress}/{notDeletedTotal + deletedTotal}), {resultSeq} ..." +
                                    $" ({(int)stopWatch.Elapsed.TotalSeconds}s)");
                            }
                            if (onProgress != null)
                            {
                                onProgress(notDeletedTotal + progress, notDeletedTotal + deletedTotal);
                            }
                        }

                        // Null is the end marker that makes each worker flush its last batch and
                        // stop.
                        tasks.ForEach(x => x.Queue.Push(null));
                        // Waits until every worker has written and committed before the
                        // cancellation check and the completion log.
                        Task.WhenAll(tasks.Select(x => x.Task)).Wait();

                        cancelToken.ThrowIfCancellationRequested();
                        logger?.LogInformation($"{msg} {progress} docs completed. ({(int)stopWatch.Elapsed.TotalSeconds}s)");
                    }
                }
            }
        }
        /// <summary>
        /// Returns the sequence of the first inconsistent document after verifiedSequence, or 0
        /// when none is found or there are no views. Both verification and repair run inside one
        /// database batch.
        /// </summary>
        public long VerifyAndRecoverView(long verifiedSequence)
        {
            var minInconsistentSequence = 0L;
            if (views.Count > 0)
            {
                db.InBatch(() =>
                {
                    var lastSequence = 0L;
                    IExpression lastSequenceCondition = Meta.Sequence.GreaterThan(Expression.Long(verifiedSequence));
                    IExpression notDeletedCondition = Meta.IsDeleted.Or(Meta.IsDeleted.NotEqualTo(Expression.Boolean(true)));
                    using (var q = QueryBuilder.Select(new[] { Meta.ID, Meta.IsDeleted, Meta.Sequence }.Select(x => SelectResult.Expression(x)).ToArray()).From(Source)
                        .Where(lastSequenceCondition.And(notDeletedCondition))
                        .OrderBy(Ordering.Expression(Meta.Sequence).Ascending()))
                    {
                        var rs = q.Execute();
                        foreach (var result in rs)
                        {
                            var resultId = result.GetString(MetaResult.ID);
                            var resultSeq = result.GetLong(MetaResult.Sequence);
                            var resultDeleleted = result.GetBoolean(MetaResult.IsDeleted);
                            lastSequence = resultSeq;
                            // Documents rejected by any registered filter are skipped. The first
                            // mismatch stops the scan, so at most one inconsistency is reported.
                            if (minInconsistentSequence == 0 &&
                                (verifyViewFilters == null || verifyViewFilters.All(x => x(resultId))) &&
                                !CBLMapView.Verify(views, resultId, resultDeleleted, resultSeq, out long indexedSequence))
                            {
                                minInconsistentSequence = resultSeq;
                                logger.LogWarning($"Found view inconsistency: Id={resultId}, Sequence={resultSeq}, Deleted={resultDeleleted}, IndexedSequence={indexedSequence}");
                                break;
                            }
                        }
                        if (minInconsistentSequence > 0)
                        {
                            // Treats every view as indexed up to the row before the mismatch. With
                            // a mismatch at 120, every view gets a task starting from 119; the
                            // recovery query has no upper bound, so rows after 120 are reprocessed
                            // too.
                            _RecoverView(lastSequence, (CBLMapView _) => minInconsistentSequence - 1, null, System.Threading.CancellationToken.None);
                        }
                    }
                });
                return minInconsistentSequence;
            }
            return 0;
        }
        /// <summary>
        /// When the document is missing, this returns false with null model, sequence and revision,
        /// and leaves the views untouched. The former value is passed on to each view unchanged.
        /// </summary>
        internal (bool, object, long? /*sequence*/, string /*revId*/) OnDocumentUpdated(string docId, object? former)
        {
            var exists = false;
            object model = null;
            long? sequence = null;
            string revId = null;
            db.InBatch(() =>
            {
                using (var doc = collection.GetDocument(docId))
                {
                    if (doc != null)
                    {
                        exists = true;
                        model = DocumentToModel(doc);
                        sequence = (long)doc.Sequence;
                        revId = doc.RevisionID;
                        UpdateView_OnDocumentUpdated(doc.Id, sequence!.Value, model, former, ConcurrencyControl.LastWriteWins);
                        AdvanceLastSequence(sequence!.Value);
                    }
                }
            });
            return (exists, model, sequence, revId);
        }
        /// <summary>
        /// Looks up the row through Utility.QueryDocument and returns null when it finds nothing,
        /// in which case no view is touched.
        /// </summary>
        internal long? OnDocumentDeleted(string docId)
        {
            long? sequence = null;
            db.InBatch(() =>
            {
                var result = Utility.QueryDocument(db, docId);
                if (result != null)
                {
                    sequence = result.GetLong(MetaResult.Sequence);
                    UpdateView_OnDocumentDeleted(docId, sequence!.Value);
                    AdvanceLastSequence(sequence!.Value);
                }
            });
            return sequence;
        }
        /// <summary>
        /// The list is passed explicitly so callers can update any set of views. The single-view
        /// branch does the same as the loop, and each view's sequence callback simply returns
        /// docSequence.
        /// </summary>
        internal static void UpdateView_OnDocumentUpdated(IList<CBLMapView> views, string docId, long docSequence, object? model, object? former, ConcurrencyControl concurrencyControl)
        {
            if (views == null || views.Count == 0) return;
            if (views.Count == 1)
            {
                views[0].OnUpdated(docId, docSequence, model, former, concurrencyControl, () => docSequence);
                return;
            }
            foreach (var view in views)
            {
                view.OnUpdated(docId, docSequence, model, former, concurrencyControl, () => docSequence);
            }
        }
        internal void UpdateView_OnDocumentUpdated(string docId, long docSequence, object? model, object? former, ConcurrencyControl concurrencyControl)
        {
            UpdateView_OnDocumentUpdated(views, docId, docSequence, model, former, concurrencyControl);
        }
        internal static void UpdateView_OnDocumentDeleted(IList<CBLMapView> views, string docId, long docSequence)
        {
            if (views == null || views.Count == 0) return;
            if (views.Count == 1)
            {
                views[0].OnDeleted(docId, () => docSequence);
                return;
            }
            foreach (var view in views)
            {
                view.OnDeleted(docId, () => docSequence);
            }
        }
        internal void UpdateView_OnDocumentDeleted(string docId, long docSequence)
        {
            UpdateView_OnDocumentDeleted(views, docId, docSequence);
        }
        public void CreateIndex(string name, IIndex index)
        {
            collection.CreateIndex(name, index);
        }
        public void DeleteIndex(string name)
        {
            collection.DeleteIndex(name);
        }
        public IList<string> GetIndexes()
        {
            return collection.GetIndexes();
        }
        /// <summary>
        /// The sequence is captured before the action so that any failure restores it after the
        /// context rolls back. An AggregateException is replaced by its first EHubException when it
        /// holds one. Without views, failures propagate with no context rollback.
        /// </summary>
        public void InBatch(Action<ICBLBatchContext> action)
        {
            // Exception could occur within the transaction scope.
            db.InBatch(() =>
            {
                if (views.Count > 0)
                {
                    var context = new CBLBatchContext(logger, this);
                    var lastSequence = GetLastSequence();
                    try
                    {
                        context.PreProcessInBatch();
                        action(context);
                        context.PostProcessInBatch();
                    }
                    catch (AggregateException exs)
                    {
                        context.Rollback();
                        SetLastSequence(lastSequence);
                        var inner = exs.InnerExceptions.FirstOrDefault(x => x is EHubException);
                        throw inner ?? exs;
                    }
                    catch
                    {
                        context.Rollback();
                        SetLastSequence(lastSequence);
                        throw;
                    }
                }
                else
                {
                    action(new CBLBatchContextWoView(this));
                }
            });
        }
        /// <summary>
        /// Only async callers wait on the semaphore; the batch itself still runs synchronously on
        /// the thread that acquired it.
        /// </summary>
        public async Task InBatchAsync(Action<ICBLBatchContext> action)
        {
            await batchSem!.WaitAsync().ConfigureAwait(false);
            try
            {
                InBatch(action);
            }
            finally
            {
                batchSem!.Release();
            }
        }
        public Document GetDocument(string id)
        {
            return collection.GetDocument(id);
        }
        /// <summary>
        /// Returns false when Save reports failure, as it does on a conflict under FailOnConflict.
        /// On success the cached sequence is set to the saved document's sequence.
        /// </summary>
        public bool SaveDocumentNotThrow(MutableDocument document, ConcurrencyControl concurrencyControl)
        {
            if (!collection.Save(document, concurrencyControl)) return false;
            SetLastSequence((long)document.Sequence);
            return true;
        }
        /// <summary>
        /// The hint only adds context to the error message.
        /// </summary>
        public void SaveDocument(MutableDocument document, ConcurrencyControl concurrencyControl, string hint = null)
        {
            if (!SaveDocumentNotThrow(document, concurrencyControl))
                throw new EHubException(EHubError.Internal, $"Failed to save '{document.Id}' to DB. ({concurrencyControl}, {hint ?? string.Empty})");
        }
        public void SaveDocument(MutableDocument document, string hint = null)
        {
            SaveDocument(document, ConcurrencyControl.FailOnConflict, hint);
        }
        public bool DeleteDocumentNotThrow(Document document, ConcurrencyControl concurrencyControl)
        {
            if (!collection.Delete(document, concurrencyControl)) return false;
            SetLastSequence((long)document.Sequence);
            return true;
        }
        /// <summary>
        /// On failure it re-reads the document to report its current revision, which shows as empty
        /// when the document no longer exists.
        /// </summary>
        public void DeleteDocument(Document document)
        {
            if (!DeleteDocumentNotThrow(document, ConcurrencyControl.FailOnConflict))
            {
                var docNew = collection.GetDocument(document.Id);
                throw new EHubException(EHubError.Internal, $"Failed to delete '{document.Id}' from DB. Target rev:'{document.RevisionID}', Current rev:{docNew?.RevisionID}");
            }
        }
        public void Purge(string docId)
        {
            collection.Purge(docId);
        }
        public void Purge(Document document)
        {
            collection.Purge(document);
        }
        /// <summary>
        /// Purges every document whose deleted flag is true and returns how many were purged; the
        /// cached sequence is not changed.
        /// </summary>
        public int PurgeTombstones()
        {
            using (var q = QueryBuilder.Select(new[] { Meta.ID, Meta.IsDeleted, Meta.Sequence }.Select(x => SelectResult.Expression(x)).ToArray()).From(Source)
                .Where(Meta.IsDeleted.EqualTo(Expression.Boolean(true))))
            {
                var count = 0;
                foreach (var result in q.Execute())
                {
                    var id = result.GetString(MetaResult.ID);
                    Purge(id);
                    count++;
                }
                return count;
            }
        }
        /// <summary>
        /// Resolves only names that CreateIndexes registered with an explicit name. Indexes named
        /// after their first key, and any name before CreateIndexes runs, raise ArgumentException.
        /// </summary>
        public string GetFullIndexName(string name)
        {
            if (this.indexNames != null && this.indexNames.TryGetValue(name, out var clean_name)) return clean_name;
            throw new ArgumentException();
        }
        /// <summary>
        /// Example: with subname "user", an entry without a name and keys ["email"] becomes
        /// "i0-user-email", while name "byMail" becomes "i0-user-byMail" and is recorded for
        /// GetFullIndexName. Entries with no keys or an empty first key are skipped. Every existing
        /// collection index not in this call's list is deleted, whatever its prefix.
        /// </summary>
        public List<string> CreateIndexes(string subname, IEnumerable<CBLDBIndexConfig> indexes)
        {
            this.indexNames ??= new Dictionary<string, string>();
            var key_prefix = $"i0-{subname}-";
            var validIndexDefs = new List<(bool fullText, string indexName, string[] keys)>();
            foreach (var index in indexes)
            {
                if (!index.keys.Any() || string.IsNullOrEmpty(index.keys[0])) continue;
                var indexName = key_prefix + (string.IsNullOrEmpty(index.name) ? index.keys[0] : index.name);
                validIndexDefs.Add((index.fullText, indexName, index.keys));
                if (!string.IsNullOrEmpty(index.name)) this.indexNames![index.name] = indexName;
            }
            // This local shadows the field and holds the index names that existed before this
            // call.
            var indexNames = GetIndexes();
            foreach (var keyToMaybeRemove in indexNames)
            {
                if (!validIndexDefs.Select(x => x.indexName).Contains(keyToMaybeRemove))
                {
                    DeleteIndex(keyToMaybeRemove);
                }
            }

            foreach (var (fullText, indexName, keys) in validIndexDefs)
            {
                if (fullText)
                {
                    var indexItems = new List<IFullTextIndexItem>();
                    foreach (var key in keys)
                    {
                        indexItems.Add(FullTextIndexItem.Property(key));
                    }
                    CreateIndex(indexName, IndexBuilder.FullTextIndex(indexItems.ToArray()).IgnoreAccents(false).SetLanguage(null));
                }
                else
                {
                    var indexItems = new List<IValueIndexItem>();
                    foreach (var key in keys)
                    {
                        indexItems.Add(ValueIndexItem.Property(key));
                    }
                    CreateIndex(indexName, IndexBuilder.ValueIndex(indexItems.ToArray()));
                }
            }
            // Returns only names that did not exist before. If "i0-user-email" existed and both
            // email and byMail are configured, the result is ["i0-user-byMail"].
            return validIndexDefs.Select(x => x.indexName).Except(indexNames).ToList();
        }
        /// <summary>
        /// Returns the deleted names; the name map used by GetFullIndexName is left as it was.
        /// </summary>
        public IList<string> DeleteIndexes()
        {
            var indexNames = GetIndexes();
            foreach (var keyToMaybeRemove in indexNames)
            {
                DeleteIndex(keyToMaybeRemove);
            }
            return indexNames;
        }
        public IQuery CreateQuery(string queryExpression)
        {
            return db.CreateQuery(queryExpression);
        }

        /// <summary>
        /// Starts its worker as soon as it is constructed. The worker drains the queue in batches
        /// of up to 1000 items per BulkUpdate and finally commits the highest sequence it applied.
        /// </summary>
        private class RecoverViewTask : IDisposable
        {
            public CBLMapView View { get; }
            public long LastSequence { get; }
            public Task Task { get; }
            public void Dispose()
            {
                Queue?.Dispose();
            }
            public BlockingQueue<RecoverViewDoc> Queue { get; } = new BlockingQueue<RecoverViewDoc>(1000);
            public RecoverViewTask(CBLMapView view, long lastSequence)
            {
                View = view;
                LastSequence = lastSequence;
                Task = Task.Run(() =>
                {
                    var items = new List<CBLMapView.BulkUpdateItem>();
                    var newLastSequence = 0L;
                    RecoverViewDoc recDoc;
                    do
                    {
                        recDoc = Queue.Pop();
                        if (recDoc != null)
                        {
                            items.Add(recDoc);
                            // Takes only what is already queued, without waiting. If the null
                            // marker is popped here, recDoc stays null, so the outer loop ends
                            // after this batch is written.
                            while (Queue.Count > 0 && items.Count < 1000)
                            {
                                recDoc = Queue.Pop();
                                if (recDoc != null) items.Add(recDoc);
                            }
                            view.BulkUpdate(items, ConcurrencyControl.LastWriteWins);
                            // Rows arrive in ascending sequence order, so the last item holds the
                            // highest sequence so far.
                            newLastSequence = items[items.Count - 1].sequence;
                            items.Clear();
                        }
                    }
                    while (recDoc != null);
                    // Commits only when at least one row beyond the task's starting sequence was
                    // applied.
                    if (lastSequence < newLastSequence)
                    {
                        view.Commit(newLastSequence);
                    }
                });
            }
        }
        /// <summary>
        /// Disposing the list disposes each task's queue; in _RecoverView that happens after the
        /// workers have been awaited, or when setup throws.
        /// </summary>
        private class RecoverViewTaskList : List<RecoverViewTask>, IDisposable
        {
            public void Dispose()
            {
                ForEach(x => x.Dispose());
            }
        }
        /// <summary>
        /// Adds the deleted flag read from the scan to the bulk update item.
        /// </summary>
        private class RecoverViewDoc : CBLMapView.BulkUpdateItem
        {
            public bool deleted;
        }
    }
}
