/*
 * Shows that a periodic service keeps running after one of its runs throws. The first run fails
 * and the second completes a signal. The first failure still surfaces through ExecutedOnceAsync.
 */
using CYLAREX.EDIUS.Hub;

namespace Common.Tests;

public class PeriodicBackgroundServiceTests
{
    class FailsOnce : PeriodicBackgroundService
    {
        public int Runs;
        public readonly TaskCompletionSource SecondRun = new();
        protected override TimeSpan DueTime => TimeSpan.Zero;
        protected override TimeSpan Period => TimeSpan.FromMilliseconds(10);
        protected override Task ExecutePeriodicallyAsync(CancellationToken cancellationToken)
        {
            if (++Runs == 1) throw new IOException("transient");
            SecondRun.TrySetResult();
            return Task.CompletedTask;
        }
    }

    [Fact]
    public async Task A_failed_run_is_followed_by_the_next_one()
    {
        var service = new FailsOnce();
        await service.StartAsync(CancellationToken.None);
        // The wait is bounded, so if the loop stopped after the failure the test fails after ten
        // seconds instead of hanging.
        await service.SecondRun.Task.WaitAsync(TimeSpan.FromSeconds(10));
        await Assert.ThrowsAsync<IOException>(() => service.ExecutedOnceAsync);
        await service.StopAsync(CancellationToken.None);
    }
}
