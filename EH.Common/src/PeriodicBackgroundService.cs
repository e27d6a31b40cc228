/*
 * Base for hosted services that run work repeatedly. The first run starts after DueTime, and each
 * later run starts Period after the previous one finishes, so runs never overlap.
 * ExecutedOnceAsync settles on the first run: it completes if that run succeeds, or faults with
 * the run's exception, and later runs leave it unchanged. A failed run does not stop the loop, and
 * stopping cancels the pending delay.
 */
using Microsoft.Extensions.Hosting;

namespace CYLAREX.EDIUS.Hub;

public abstract class PeriodicBackgroundService : BackgroundService
{
    private readonly TaskCompletionSource _executedOnce =
       new(TaskCreationOptions.RunContinuationsAsynchronously);

    protected abstract TimeSpan DueTime { get; }
    protected abstract TimeSpan Period { get; }
    protected abstract Task ExecutePeriodicallyAsync(CancellationToken cancellationToken);
    public Task ExecutedOnceAsync => _executedOnce.Task;
    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        // 初回スケジュール
        if (DueTime > TimeSpan.Zero)
            await Task.Delay(DueTime, stoppingToken).ConfigureAwait(false);

        while (!stoppingToken.IsCancellationRequested)
        {
            try
            {
                await ExecutePeriodicallyAsync(stoppingToken).ConfigureAwait(false);
                _executedOnce.TrySetResult();
            }
            catch (Exception ex)
            {
                // A failed run ends only this run; the next one follows after Period.
                _executedOnce.TrySetException(ex);
            }

            // 実行完了後に period 待ち
            await Task.Delay(Period, stoppingToken).ConfigureAwait(false);
        }
    }
}
