/*
 * Base for hosted services whose work is ended by the subclass. StopAsync calls
 * OnStopRequestedAsync once, waits for ExecuteAsync to finish, then runs the base stop. The
 * stopping token reaches ExecuteAsync only in that final base call. The work must therefore end in
 * response to OnStopRequestedAsync, or the wait lasts until the host's token is cancelled.
 */
using System.Diagnostics;
using Microsoft.Extensions.Hosting;

namespace CYLAREX.EDIUS.Hub;

public abstract class StoppableBackgroundService : BackgroundService
{
    private int _stopRequestedOnce;
    protected abstract ValueTask OnStopRequestedAsync(CancellationToken cancellationToken);
    protected virtual void OnWaitingUntilStopped(TimeSpan elapsed) { }
    public sealed override async Task StopAsync(CancellationToken cancellationToken)
    {
        try
        {
            // The atomic exchange lets only the first StopAsync call run the stop hook, even when
            // calls happen at the same time.
            if (Interlocked.Exchange(ref _stopRequestedOnce, 1) == 0)
            {
                await OnStopRequestedAsync(cancellationToken).ConfigureAwait(false);
            }

            if (ExecuteTask != null)
            {
                var sw = Stopwatch.StartNew();
                await TryWaitAsync(ExecuteTask!, TimeSpan.FromSeconds(3), cancellationToken)
                    .ConfigureAwait(false);

                // After a 3-second grace wait, OnWaitingUntilStopped reports the elapsed time
                // before each further wait of up to 10 minutes.
                while (!ExecuteTask.IsCompleted)
                {
                    OnWaitingUntilStopped(sw.Elapsed);
                    await TryWaitAsync(ExecuteTask!, TimeSpan.FromMinutes(10), cancellationToken)
                        .ConfigureAwait(false);
                }
            }
        }
        finally
        {
            await base.StopAsync(cancellationToken).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Only a timeout is absorbed; a cancelled token propagates, and the finally block in StopAsync
    /// still runs the base stop.
    /// </summary>
    private static async Task<bool> TryWaitAsync(Task task, TimeSpan timeout, CancellationToken cancellationToken)
    {
        try
        {
            await task.WaitAsync(timeout, cancellationToken).ConfigureAwait(false);
            return true;
        }
        catch (TimeoutException)
        {
            return false;
        }
    }
}
