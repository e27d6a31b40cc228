/*
 * Builds seven operation queues, each over its own static scheduler that runs one task at a time.
 * Six queues and an upload list are published into the global data store under fixed keys. Count,
 * the indexer and the upload-list helpers look entries up through that store rather than through
 * the fields. CannotFinished reports whether work is still pending. SetCompoleter marks every
 * queue completed, then cancels the queues and the uploads.
 */
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdUtility;
using Days.Tools;
using System.Collections.Generic;

namespace Days.ClientApplication;

public class TaskManageClass
{
    LrdGlobalData GD = LrdGlobalData.GetInstance();

    LrdOperationTask oTask = null;
    LrdOperationTask oTask_copy = null;
    LrdOperationTask oTask_upload = null;
    LrdOperationTask oTask_refresh = null;
    LrdOperationTask playOpenTask = null;
    LrdOperationTask bulkTask = null;
    /// <summary>
    /// This queue is not registered in the global store and is reachable only through SystemOT.
    /// </summary>
    LrdOperationTask SystemTf = null;

    List<UploaderClass> uploadList = null;
    /// <summary>
    /// Static, so every instance shares these schedulers; with a concurrency level of 1, tasks on
    /// one queue never run in parallel.
    /// </summary>
    static LimitedConcurrencyLevelTaskScheduler operationTS = new LimitedConcurrencyLevelTaskScheduler(1);
    static LimitedConcurrencyLevelTaskScheduler operationCopyTS = new LimitedConcurrencyLevelTaskScheduler(1);
    static LimitedConcurrencyLevelTaskScheduler operationUploadTS = new LimitedConcurrencyLevelTaskScheduler(1);
    static LimitedConcurrencyLevelTaskScheduler operationrefreshTS = new LimitedConcurrencyLevelTaskScheduler(1);
    static LimitedConcurrencyLevelTaskScheduler PlayTS = new LimitedConcurrencyLevelTaskScheduler(1);
    static LimitedConcurrencyLevelTaskScheduler BulkTS = new LimitedConcurrencyLevelTaskScheduler(1);
    static LimitedConcurrencyLevelTaskScheduler SystemTs = new LimitedConcurrencyLevelTaskScheduler(1);

    public TaskManageClass()
    {
        oTask = new LrdOperationTask(operationTS);
        oTask_copy = new LrdOperationTask(operationCopyTS);
        oTask_upload = new LrdOperationTask(operationUploadTS);
        oTask_refresh = new LrdOperationTask(operationrefreshTS);
        playOpenTask = new LrdOperationTask(PlayTS);
        bulkTask = new LrdOperationTask(BulkTS);
        SystemTf = new LrdOperationTask(SystemTs);
        uploadList = new List<UploaderClass>();
        // Registering overwrites existing entries, so the most recently constructed instance's
        // queues are the ones found by key.
        GD[LrdGlobalConst.RegisterQueue] = oTask;
        GD[LrdGlobalConst.CopyQueue] = oTask_copy;
        GD[LrdGlobalConst.UploadQueue] = oTask_upload;
        GD[LrdGlobalConst.RefreshQueue] = oTask_refresh;
        GD[LrdGlobalConst.PlayOpenQueue] = playOpenTask;
        GD[LrdGlobalConst.BulkVerifyDelQueue] = bulkTask;
        GD[LrdGlobalConst.UploadList] = uploadList;
    }

    internal LrdOperationTask SystemOT => SystemTf;

    internal bool CannotFinished
    {
        get
        {
            // True while the register, copy, upload or bulk queue, or the upload list read from
            // the global store, has items; the refresh, play and system queues are not counted.
            List<UploaderClass> ulist = GD[LrdGlobalConst.UploadList] as List<UploaderClass>;
            return (oTask.Count > 0 || oTask_copy.Count > 0 || oTask_upload.Count > 0 || bulkTask.Count > 0 || ulist.Count > 0);
        }
    }

    internal int? Count(LrdGlobalConst que)
    {
        // The key is first tried as a queue, then as an upload list; any other entry, or no entry,
        // gives null.
        LrdOperationTask o = GD[que] as LrdOperationTask;
        if (o != null) return o?.Count;

        List<UploaderClass> l = GD[que] as List<UploaderClass>;

        if (l != null) return l?.Count;

        return null;
    }

    internal void SetCompoleter()
    {
        // Every queue is marked completed before any is cancelled; the play queue uses Cancel, and
        // the others use CancelAll.
        if (oTask != null) oTask.SetCompleted();
        if (oTask_copy != null) oTask_copy.SetCompleted();
        if (oTask_upload != null) oTask_upload.SetCompleted();
        if (oTask_refresh != null) oTask_refresh.SetCompleted();
        if (playOpenTask != null) playOpenTask.SetCompleted();
        if (SystemTf != null) SystemTf.SetCompleted();
        if (bulkTask != null) bulkTask.SetCompleted();
        if (oTask != null) oTask.CancelAll();
        if (oTask_copy != null) oTask_copy.CancelAll();
        if (oTask_upload != null) oTask_upload.CancelAll();
        if (oTask_refresh != null) oTask_refresh.CancelAll();
        if (playOpenTask != null) playOpenTask.Cancel();
        if (SystemTf != null) SystemTf.CancelAll();
        if (bulkTask != null) bulkTask.CancelAll();
        if (uploadList != null)
        {
            // Each upload is cancelled and the list is emptied; the same list object stays in the
            // global store, so it is empty there as well.
            uploadList.ForEach((UploaderClass upload) => upload.Cancel());
            uploadList.Clear();
        }
    }

    internal LrdOperationTask this[LrdGlobalConst key]
    {
        // Returns null when the key holds no operation queue.
        get => GD[key] as LrdOperationTask;
    }

    internal void AddUploadClassToList(LrdGlobalConst listName, UploaderClass upload)
    {
        try
        {
            // If no list is stored under the key, the resulting exception is swallowed and the
            // upload is not recorded.
            List<UploaderClass> value = GD[listName] as List<UploaderClass>;
            value.Add(upload);
        }
        catch
        {
        }
    }

    internal void RemoveUploadClassFromList(LrdGlobalConst listName, UploaderClass upload)
    {
        try
        {
            // Removing an upload that is not in the list does nothing, and a missing list is
            // swallowed the same way as in AddUploadClassToList.
            List<UploaderClass> value = GD[listName] as List<UploaderClass>;
            value.Remove(upload);
        }
        catch
        {
        }
    }
}
