/*
 * A bounded, thread-safe queue that producers fill with change messages and a consumer drains in
 * batches. Push stamps each message with the caller's originator id and waits for one of 100
 * capacity slots. It then either merges the message into the last queued entry or enqueues it and
 * releases signal, so signal's count follows the number of queued entries. PopAsync waits on
 * signal and claims as many more counts as are available at once, up to its limit. It dequeues
 * that many entries under the lock and returns their capacity slots. NotifyFinish queues an end
 * marker that makes PopAsync report completion.
 */
using System.Text.Json;
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.AspNetCore.Http;

namespace CYLAREX.EDIUS.Hub;

public class ChangeBuffer<T> : IChangeBuffer<T>, IDisposable where T : ChangeTag
{
    /// <summary>
    /// Each entry pairs a message with an end flag. Only NotifyFinish adds entries with the flag
    /// set, and those carry a default message.
    /// </summary>
    private Queue<(ChangeMessage, bool)> changes = new Queue<(ChangeMessage, bool)>();
    /// <summary>
    /// Counts the queued entries that PopAsync has not yet claimed. It starts at zero, so the first
    /// PopAsync blocks until a push or NotifyFinish.
    /// </summary>
    private SemaphoreSlim signal = new SemaphoreSlim(0);
    private IHttpContextAccessor httpContextAccessor;

    public int Capacity { get; }
    public int Count => this.changes.Count;
    /// <summary>
    /// Push takes a capacity slot before queuing and gives it back when the message is merged
    /// instead. PopAsync returns one slot for each entry it claimed.
    /// </summary>
    private SemaphoreSlim availableSem;
    public ChangeBuffer(IHttpContextAccessor httpContextAccessor)
    {
        this.httpContextAccessor = httpContextAccessor;

        this.Capacity = 100;
        this.availableSem = new SemaphoreSlim(this.Capacity);
    }
    public void Dispose()
    {
        this.signal?.Dispose();
        this.availableSem?.Dispose();
    }
    public void NotifyFinish()
    {
        lock (this.changes)
        {
            // The end marker is signalled like a real entry, so a waiting PopAsync wakes and
            // reaches it after everything pushed before it.
            this.changes.Enqueue((default, true));
        }
        this.signal.Release();
    }

    private void _Push(ChangeMessage changeMsg, string originatorId)
    {
        // The originator from the HTTP context is stamped only when the metadata carries no
        // originatorId key.
        if (changeMsg.metadata?.ContainsKey(Constants.OriginatorMetadataKey) != true)
        {
            if (!string.IsNullOrEmpty(originatorId))
            {
                changeMsg.metadata ??= new GenericObject();
                changeMsg.metadata[Constants.OriginatorMetadataKey] = originatorId.ObjectToJsonElement();
            }
        }

        // Blocks the producer while all 100 slots are taken, which throttles pushes when the
        // consumer lags. The wait is outside the lock so PopAsync can still dequeue and free
        // slots.
        availableSem?.Wait();

        var change = changeMsg.change;
        lock (this.changes)
        {
            if (change.changeIds.Count < 2 // 複数 changeIds は結合しない
                && this.changes.Count > 0)
            {
                var top = this.changes.Last().Item1;
                // Merging needs every listed field to match and the last entry to hold fewer than
                // 10 change ids. Example: a target with 9 ids can still take a single-id change,
                // but one with 10 cannot, so the new message is queued on its own.
                if (top.change.changeIds.Count < 10
                    && top.metadata.SafeDeepEquals(changeMsg.metadata)
                    && top.subject == changeMsg.subject
                    && top.change.changeType == change.changeType
                    && top.change.changeOperation == change.changeOperation
                    && top.change.isNonPrimary == change.isNonPrimary
                    && top.change.configurationType == change.configurationType
                    && top.change.user == change.user
                    && top.change.classId == change.classId
                    && top.change.environment == change.environment)
                {
                    top.change.Combine(change);
                    // A null change marks the message as merged, so it is neither enqueued nor
                    // signalled below.
                    change = null;
                }
            }
            if (change != null) // 結合キャンセル
                this.changes.Enqueue((changeMsg, false));
        }

        // A merged message adds no entry, so its slot is returned and signal is left alone.
        // Otherwise one signal count matches the new entry.
        if (change != null)
            this.signal.Release();
        else
            availableSem?.Release();
    }

    public void Push(IEnumerable<ChangeMessage> changeMsgs)
    {
        // The originator is read once from the current HTTP context and applied to every message
        // in the batch.
        string originatorId = this.httpContextAccessor.HttpContext.GetOriginatorId();
        foreach (var changeMsg in changeMsgs)
        {
            this._Push(changeMsg, originatorId);
        }
    }

    public async Task<(List<ChangeMessage>, bool)> PopAsync(int limit, CancellationToken cancellationToken)
    {
        await this.signal.WaitAsync(cancellationToken).ConfigureAwait(false);
        // The awaited wait already claimed the first count. The loop claims more without blocking
        // and stops at the limit or when none remain. Example: limit 10 with 3 counts available
        // gives popCount 3.
        int popCount = 1;
        while (limit > popCount)
        {
            var ret = await this.signal.WaitAsync(0);
            if (!ret)
                break;

            popCount++;
        }
        var ret_changeMsgs = new List<ChangeMessage>(popCount);
        var isEnd = false;
        lock (this.changes)
        {
            // Each claimed count stands for one queued entry. Reaching the end marker stops the
            // batch and sets the end flag, while messages taken before it are still returned.
            for (int remaining = popCount; remaining > 0; remaining--)
            {
                this.changes.TryDequeue(out var item);
                if (item.Item2)
                {
                    isEnd = true;
                    break;
                }
                else
                {
                    ret_changeMsgs.Add(item.Item1);
                }
            }
        }
        this.availableSem?.Release(popCount);

        return (ret_changeMsgs, isEnd);
    }
}
