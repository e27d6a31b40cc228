/*
 * Lets a WaitHandle be awaited with a timeout and a cancellation token. A thread-pool wait is
 * registered that repeats every min(timeout, 100) ms. Each tick checks for a signal, cancellation,
 * or elapsed time, and the registration is removed once the task completes.
 */
using System;
using System.Threading;
using System.Threading.Tasks;


namespace CYLAREX.EDIUS.Hub
{
    public static class WaitHandleExtensions
    {
        private class WaitInfo
        {
            public RegisteredWaitHandle rwh;
            public bool completed;
            /// <summary>
            /// The elapsed-time check measures from here, because the registered wait restarts its
            /// interval on every tick.
            /// </summary>
            public DateTime startedAt = DateTime.Now;
        }

        public static Task<bool> WaitOneAsync(this WaitHandle waitHandle, int timeout, CancellationToken cancelToken)
        {
            var tcs = new TaskCompletionSource<bool>();
            var wi = new WaitInfo();

            // Because executeOnlyOnce is false, the callback fires on every interval. A timeout of
            // -1 never ticks, so only a signal completes the task and cancellation goes unnoticed.
            wi.rwh = ThreadPool.RegisterWaitForSingleObject(waitHandle,
                (state, timedOut) =>
                {
                    var _wi = state as WaitInfo;
                    if (!_wi.completed)
                    {
                        if (!timedOut)
                        {
                            if (tcs.TrySetResult(true))
                            {
                                _wi.completed = true;
                            }
                        }
                        else if (cancelToken.IsCancellationRequested)
                        {
                            // Cancellation is observed only on a timed-out tick, so it can take up
                            // to 100 ms to be seen. It yields false rather than a cancelled task.
                            if (tcs.TrySetResult(false))
                            {
                                _wi.completed = true;
                            }
                        }
                        else if (TimeSpan.FromMilliseconds(timeout) <= (DateTime.Now - _wi.startedAt))
                        {
                            if (tcs.TrySetResult(false))
                            {
                                _wi.completed = true;
                            }
                        }
                    }
                }, wi, Math.Min(timeout, 100), false);

            // Unregisters the wait whatever the outcome, so the callback stops firing.
            tcs.Task.ContinueWith(_ =>
            {
                return wi.rwh.Unregister(null);
            });

            return tcs.Task;
        }
    }
}
