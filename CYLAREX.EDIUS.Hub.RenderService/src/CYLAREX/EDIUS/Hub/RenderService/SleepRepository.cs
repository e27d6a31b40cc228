/*
 * Keeps Sleep records in memory, keyed by id, and lets callers wait until at least one exists.
 * PostItem and WaitForItemAsync share one TaskCompletionSource guarded by a lock. Waiters that
 * find the store empty reuse the pending source. PostItem completes and clears that source, so one
 * post releases every current waiter and later waiters get a fresh source. Reads and writes of
 * sleeps go through the concurrent dictionary and never take the lock.
 */
using EHRenderWatchLib;
using CYLAREX.EDIUS;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;
using Microsoft.AspNetCore.Http.HttpResults;
using Microsoft.AspNetCore.JsonPatch;
using Microsoft.AspNetCore.Mvc;
using Swashbuckle.AspNetCore.Annotations;
using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using System.Net.NetworkInformation;
using System.Runtime.Serialization.Json;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Text.Json;

namespace CYLAREX.EDIUS.Hub.RenderService;

public class SleepRepository : IOnMemoryRepository<Sleep>
{
    private readonly ILogger _logger;
    /// <summary>
    /// The concurrent dictionary lets requests read and write without the wait lock; that lock only
    /// guards _waitingTcs.
    /// </summary>
    private readonly ConcurrentDictionary<Guid, Sleep> _sleepDic;
    
    // Notification for Sleep arrival
    private TaskCompletionSource<bool> _waitingTcs;
    private readonly object _waitLock = new();

    public SleepRepository(ILogger<IOnMemoryRepository<Sleep>> logger)
    {
        _logger = logger;
        _sleepDic = new ConcurrentDictionary<Guid, Sleep>();
    }

    public bool DeleteItem(Guid id)
    {
        return _sleepDic.TryRemove(id, out _);
    }

    public bool ExtendItem(Guid id)
    {
        // Expiry is reset to five minutes from now, not from the previous expiry. An unknown id
        // returns false and changes nothing.
        if (_sleepDic.TryGetValue(id, out var sleep))
        {
            sleep.expiry = DateTime.UtcNow + TimeSpan.FromMinutes(5);
            _sleepDic[id] = sleep;
            return true;
        }
        return false;
    }

    public Sleep GetItem(Guid id)
    {
        _sleepDic.TryGetValue(id, out var sleep);
        return sleep;
    }

    public async Task<int> CountItems()
    {
        var iCount = await Task.Run(() => _sleepDic.Count);
        return iCount;
    }

    public Sleep PostItem(Sleep sleep)
    {
        // An existing entry with the same id is replaced. The entry is stored before waiters are
        // released, so a woken waiter sees a non-empty dictionary.
        _sleepDic[sleep.id] = sleep;

        // Wake up waiters
        lock (_waitLock)
        {
            // TrySetResult does not throw if the source was already completed. Clearing the field
            // makes the next waiter on an empty store create a new source.
            _waitingTcs?.TrySetResult(true);
            _waitingTcs = null;
        }

        return sleep;
    }

    public async Task<IEnumerable<Sleep>> QueryItemsAsync(int? startAt, int? maxResults, Expression<Func<Sleep, bool>> expFilter, Expression<Func<Sleep, object>> expOrder)
    {
        var queryResult = await Task.Run(() => QueryItems(startAt, maxResults, expFilter, expOrder));
        return queryResult;
    }

    public IEnumerable<Sleep> QueryItems(int? startAt, int? maxResults, Expression<Func<Sleep, bool>> expFilter, Expression<Func<Sleep, object>> expOrder)
    {
        var iStartAt = startAt.GetValueOrDefault();
        var iMaxResults = maxResults.GetValueOrDefault(50);
        // A null filter keeps every item and a null order sorts by id. For example, 120 sleeps
        // queried with no arguments return the first 50 by id, starting at 0.
        var fnFilter = expFilter == null ? x => true : expFilter.Compile();
        var fnOrder = expOrder == null ? x => x.id : expOrder.Compile();
        var queryResult = _sleepDic.Select(x => x.Value).Where(fnFilter).OrderBy(fnOrder).Skip(iStartAt).Take(iMaxResults).ToList();
        return queryResult;
    }

    public async Task<bool> WaitForItemAsync(int timeoutMs, CancellationToken cancellationToken = default)
    {
        // Fast path without the lock when a sleep already exists.
        if (_sleepDic.Count > 0)
        {
            return true;
        }

        TaskCompletionSource<bool> tcs;
        lock (_waitLock)
        {
            // Re-check under lock
            if (_sleepDic.Count > 0)
            {
                return true;
            }

            // Sleep has Job Search takes time.
            if (_waitingTcs == null)
            {
                // RunContinuationsAsynchronously keeps awaiting code from running inline inside
                // PostItem while it holds the lock.
                _waitingTcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            }
            tcs = _waitingTcs;
        }

        try
        {
            using var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            // A timeoutMs of -1 waits with no time limit; any value below -1 makes CancelAfter
            // throw.
            cts.CancelAfter(timeoutMs);
            await tcs.Task.WaitAsync(cts.Token);
            return _sleepDic.Count > 0;
        }
        catch (OperationCanceledException)
        {
            // Timeout and caller cancellation both end here. The result comes from the current
            // count, so it is true only if a sleep arrived in the meantime.
            return _sleepDic.Count > 0;
        }
    }
}
