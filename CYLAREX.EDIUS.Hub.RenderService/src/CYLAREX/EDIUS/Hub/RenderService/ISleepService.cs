/*
 * Manages Sleep records by Guid: get, count, create, extend and delete, plus an asynchronous wait
 * limited by a millisecond timeout and an optional cancellation token.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.RenderService
{
    public interface ISleepService
    {
        Task<Sleep> GetSleep(Guid id);
        Task<int> GetSleepCount();
        Task<Sleep> PostSleep(Sleep sleep);
        Task ExtendSleep(Guid id);
        Task DeleteSleep(Guid id);
        Task<bool> WaitForSleepAsync(int timeoutMs, CancellationToken cancellationToken = default(CancellationToken));
    }
}
