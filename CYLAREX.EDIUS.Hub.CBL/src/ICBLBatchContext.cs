/*
 * Defines two batch contexts that carry out document saves, deletes and purges on a CBLDatabase.
 * CBLBatchContextWoView forwards each change to the database and then calls the callback.
 * CBLBatchContext also keeps map views in step: PreprocessToBatch records the documents a batch
 * plans to change and tells each view. Each Save, Delete or Purge marks its planned document done,
 * or logs an unplanned one in a history. Rollback hands both lists to the views, with the sequence
 * each view had when the context was made. For views flagged HighCost, ViewUpdater starts their
 * updates on tasks before the change, and those tasks block on a latch until the resulting
 * sequence or a failure is set.
 */
using Couchbase.Lite;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CYLAREX.EDIUS.Hub.CBL;

/// <summary>
/// Keeps no view bookkeeping: PreprocessToBatch is empty, both context factories return null, and
/// the context argument of each change is ignored.
/// </summary>
public class CBLBatchContextWoView : ICBLBatchContext
{
    private CBLDatabase db;

    public CBLBatchContextWoView(CBLDatabase db)
    {
        this.db = db;
    }

    public void PreprocessToBatch(IList<(string, Document?, object?)> toBeUpdated)
    {
    }

    public void Save(MutableDocument document, object? formerModel, object? model, Action<MutableDocument>? onSaved, object? context)
    {
        db.SaveDocument(document);
        onSaved?.Invoke(document);
    }

    public void Delete(Document document, object? formerModel, Action<Document>? onDeleted, object? context)
    {
        db.DeleteDocument(document);
        onDeleted?.Invoke(document);
    }

    public void Purge(Document document, object? formerModel, Action<Document>? onDeleted, object? context)
    {
        db.Purge(document);
        onDeleted?.Invoke(document);
    }

    public IDisposable? CreateSaveContext(string docId, object? model, object? formerModel)
    {
        return null;
    }

    public IDisposable? CreateDeleteContext(string docId)
    {
        return null;
    }
}

public class CBLBatchContext : ICBLBatchContext
{
    private ILogger logger;
    private CBLDatabase db;
    /// <summary>
    /// Documents changed without being planned, each stored as id, the sequence read before the
    /// change and the former model; Rollback uses these.
    /// </summary>
    private List<(string, long, object?)> history = new();
    /// <summary>
    /// Documents announced by PreprocessToBatch, keyed by id; this stays null until that call finds
    /// at least one existing document.
    /// </summary>
    private Dictionary<string, FormerDocData>? plannedDocs;
    /// <summary>
    /// Each view paired with the last sequence it had at construction, which is the point Rollback
    /// returns it to.
    /// </summary>
    private List<(CBLMapView, long)> views;

    public CBLBatchContext(ILogger logger, CBLDatabase db)
    {
        this.logger = logger;
        this.db = db;
        views = db.GetViews().Select(x => (x, x.GetLastSequence())).ToList();
    }

    public void Rollback()
    {
        // Planned documents come first, followed by unplanned ones from history; when both are
        // empty, no view is touched.
        var updatedOnMemory = (
            plannedDocs?.Select(x => (x.Key, x.Value.sequence, x.Value.model)) ?? Enumerable.Empty<(string, long, object?)>()
            ).SafeConcat(
            history?.Select(x => (x.Item1, x.Item2, x.Item3))
            ).ToArray();
        if (updatedOnMemory.Length > 0)
        {
            views.ForEach(x => x.Item1.BulkRollback(updatedOnMemory!, x.Item2));
        }
    }

    public void PreprocessToBatch(IList<(string, Document?, object?)> toBeUpdated)
    {
        // Must run before any change is made through this context, because changes already in
        // history would not be part of the plan.
        if (history.Count > 0)
            throw new EHubException(EHubError.Internal, "Unexpected PreprocessToBatch()");
        // Each entry needs a non-empty id, and its document and model must be either both null or
        // both set. A null pair stands for a document that does not exist yet.
        if (toBeUpdated.Any(x => string.IsNullOrEmpty(x.Item1) || (x.Item2 == null && x.Item3 != null) || (x.Item2 != null && x.Item3 == null)))
            throw new EHubException(EHubError.Internal);

        // Only entries with an existing document are planned, using the sequence that document had
        // when it was read.
        var tuple3s = toBeUpdated
            .Where(x => x.Item2 != null)
            .Select(x => (x.Item1, (long)x.Item2!.Sequence, x.Item3))
            .ToArray();
        if (tuple3s.Length > 0)
        {
            plannedDocs = new();
            foreach (var i in tuple3s)
            {
                // Dictionary.Add throws if the same id appears twice in one batch.
                plannedDocs.Add(i.Item1, new()
                {
                    sequence = i.Item2,
                    model = i.Item3,
                });
            }

            foreach (var view in db.GetViews())
            {
                view.PreprocessToBatch(tuple3s);
            }
        }
    }

    internal void PreProcessInBatch()
    {
    }
    internal void PostProcessInBatch()
    {
        if (plannedDocs != null)
        {
            // A default pair has a null key, so a non-null key means some planned document was
            // never saved, deleted or purged.
            var undoDoc = plannedDocs.FirstOrDefault(x => !x.Value.done);
            if (undoDoc.Key != null)
                throw new EHubException(EHubError.Internal, $"Not done '{undoDoc.Key}'");
        }
    }

    /// <summary>
    /// Returns true for a planned document and marks it done; a second change to the same planned
    /// document throws. Unplanned ids return false, so the caller records them in history.
    /// </summary>
    private bool OnChanging(string docId)
    {
        if (plannedDocs != null)
        {
            if (plannedDocs.TryGetValue(docId, out var found))
            {
                if (found.done)
                    throw new EHubException(EHubError.Internal, $"Unexpected save again '{docId}'");
                found.done = true;
                return true;
            }
        }
        return false;
    }

    public void Save(MutableDocument document, object? formerModel, object? model, Action<MutableDocument>? onSaved, object? context)
    {
        var done = OnChanging(document.Id);

        // Taken before saving, so it is the sequence of the version being replaced, which is the
        // value Rollback needs.
        var docSequence = (long)document.Sequence;

        // A ViewUpdater without HighCost views has no tasks, so it takes the plain path and calls
        // the database's own view update after the save.
        if (context is ViewUpdater vu && vu.HasTask)
        {
            try
            {
                db.SaveDocument(document);
                onSaved?.Invoke(document);
                if (!done)
                    history.Add((document.Id, docSequence, formerModel));
                // Releases the waiting HighCost view tasks with the sequence the saved document
                // received; the remaining views are then updated on this thread.
                vu.SetDone((long)document.Sequence);

                CBLDatabase.UpdateView_OnDocumentUpdated(vu.UnhandledViews, document.Id, (long)document.Sequence, model, formerModel, ConcurrencyControl.FailOnConflict);
            }
            catch (Exception e)
            {
                // Recording the failure also counts the latch down, so WaitAndGetSequence in the
                // view tasks returns and throws there.
                vu.SetException(e);
            }
            finally
            {
                // Joins all view tasks and rethrows the first recorded exception, so a failed save
                // or view update still makes Save throw.
                vu.Wait();
            }
        }
        else
        {
            db.SaveDocument(document);
            onSaved?.Invoke(document);
            if (!done)
                history.Add((document.Id, docSequence, formerModel));
            db.UpdateView_OnDocumentUpdated(document.Id, (long)document.Sequence, model, formerModel, ConcurrencyControl.FailOnConflict);
        }
    }

    /// <summary>
    /// Follows the same flow as Save, with UpdateView_OnDocumentDeleted in place of the update
    /// call.
    /// </summary>
    private void _DeleteOrPurge(bool purge, Document document, object? formerModel, Action<Document>? onDeleted, object? context)
    {
        var done = OnChanging(document.Id);

        var docSequence = (long)document.Sequence;

        if (context is ViewUpdater vu && vu.HasTask)
        {
            try
            {
                if (purge)
                    db.Purge(document);
                else
                    db.DeleteDocument(document);
                onDeleted?.Invoke(document);
                if (!done)
                    history.Add((document.Id, docSequence, formerModel));
                vu.SetDone((long)document.Sequence);

                CBLDatabase.UpdateView_OnDocumentDeleted(vu.UnhandledViews, document.Id, (long)document.Sequence);
            }
            catch (Exception e)
            {
                vu.SetException(e);
            }
            finally
            {
                vu.Wait();
            }
        }
        else
        {
            if (purge)
                db.Purge(document);
            else
                db.DeleteDocument(document);
            onDeleted?.Invoke(document);
            if (!done)
                history.Add((document.Id, docSequence, formerModel));
            db.UpdateView_OnDocumentDeleted(document.Id, (long)document.Sequence);
        }
    }

    public void Delete(Document document, object? formerModel, Action<Document>? onDeleted, object? context)
    {
        _DeleteOrPurge(false, document, formerModel, onDeleted, context);
    }

    public void Purge(Document document, object? formerModel, Action<Document>? onDeleted, object? context)
    {
        _DeleteOrPurge(true, document, formerModel, onDeleted, context);
    }

    /// <summary>
    /// Off by default, so CreateDeleteContext returns null and deletes and purges take the plain
    /// path with no view tasks unless this is set.
    /// </summary>
    public static bool UseDeleteContext { get; set; }

    public IDisposable? CreateSaveContext(string docId, object? model, object? formerModel)
    {
        // The views are given the next database sequence in advance, because their tasks start
        // before the document is saved.
        return ViewUpdater.StartSave(db.GetViews(), docId, db.GetLastSequence() + 1, model, formerModel);
    }
    public IDisposable? CreateDeleteContext(string docId)
    {
        if (!UseDeleteContext)
            return null;
        return ViewUpdater.StartDelete(db.GetViews(), docId);
    }

    private class FormerDocData
    {
        public long sequence;
        public object? model;
        public bool done;
    }

    /// <summary>
    /// Splits views into HighCost ones, each updated on its own task started at once, and the rest
    /// in UnhandledViews, which the batch context updates after the change. The tasks call back
    /// into WaitAndGetSequence, which blocks on a latch of count one until SetDone or SetException
    /// runs. Example: with three views of which one is HighCost, StartSave starts one task and
    /// leaves two views in UnhandledViews.
    /// </summary>
    public class ViewUpdater : IDisposable
    {
        private List<Task>? viewTasks;
        private CountdownLatch? barrier;
        private long resultSequence;
        private Exception? exception;
        public List<CBLMapView>? UnhandledViews;

        public void Dispose()
        {
            if (HasTask)
            {
                // Being disposed with neither outcome set means the change never ran. A failure is
                // set to release the tasks, which are then joined without throwing.
                if (resultSequence == 0 && exception == null)
                {
                    SetException(new Exception());
                    Wait(false);
                }
                this.barrier?.Dispose();
            }
        }

        public bool HasTask
        {
            get => (this.viewTasks?.Count ?? 0) > 0;
        }

        public void SetDone(long docSequence)
        {
            resultSequence = docSequence;
            barrier!.CountDown();
        }
        public void SetException(Exception exception)
        {
            // Only the first exception is kept, so a later failure from a view task does not hide
            // an earlier one from the save.
            if (this.exception == null)
                this.exception = exception;
            barrier!.CountDown();
        }
        public void Wait(bool throwException = true)
        {
            try
            {
                // An exception from a task is kept only if none was recorded before.
                Task.WhenAll(viewTasks!).Wait();
            }
            catch(Exception e)
            {
                if (exception == null)
                    exception = e;
            }
            if (throwException && exception != null)
                throw exception;
        }
        private long WaitAndGetSequence()
        {
            barrier!.Wait();
            // Any recorded failure makes the view task throw rather than use a sequence for a
            // change that did not happen.
            if (exception != null)
                throw new Exception();
            return resultSequence;
        }

        public static ViewUpdater StartSave(IReadOnlyList<CBLMapView> views, string docId, long docSequence, object? model, object? formerModel)
        {
            var r = new ViewUpdater();
            foreach (var view in views)
            {
                if (view.Options.HasFlag(CBLMapView.Option.HighCost))
                {
                    // The task list and latch are created only once a HighCost view is found, so
                    // HasTask is false when there are none.
                    if (r.viewTasks == null)
                        r.viewTasks = new(views.Count);
                    if (r.barrier == null)
                        r.barrier = new(1);
                    var task = Task.Run(() => { view.OnUpdated(docId, docSequence, model, formerModel, ConcurrencyControl.FailOnConflict, () => r.WaitAndGetSequence()); });
                    r.viewTasks.Add(task);
                }
                else
                {
                    if (r.UnhandledViews == null)
                        r.UnhandledViews = new(views.Count);
                    r.UnhandledViews.Add(view);
                }
            }
            return r;
        }
        public static ViewUpdater StartDelete(IReadOnlyList<CBLMapView> views, string docId)
        {
            var r = new ViewUpdater();
            foreach (var view in views)
            {
                if (view.Options.HasFlag(CBLMapView.Option.HighCost))
                {
                    if (r.viewTasks == null)
                        r.viewTasks = new(views.Count);
                    if (r.barrier == null)
                        r.barrier = new(1);
                    var task = Task.Run(() => { view.OnDeleted(docId, () => r.WaitAndGetSequence()); });
                    r.viewTasks.Add(task);
                }
                else
                {
                    if (r.UnhandledViews == null)
                        r.UnhandledViews = new(views.Count);
                    r.UnhandledViews.Add(view);
                }
            }
            return r;
        }

    }

}
