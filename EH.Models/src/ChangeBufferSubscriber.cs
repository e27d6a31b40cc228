/*
 * A background service that moves buffered changes to the sink. It first waits until maintenance
 * completes or a stop is requested. It then loops, popping batches of up to 10 messages and
 * publishing them, and logs the buffer size at most once a second while a backlog exists. A stop
 * request completes stopRequested and queues an end marker in the buffer, so the loop drains
 * everything queued before the marker and then exits.
 */
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace CYLAREX.EDIUS.Hub
{
    public class ChangeBufferSubscriber<T> : StoppableBackgroundService where T : ChangeTag
    {
        private readonly ILogger<ChangeBufferSubscriber<T>> logger;

        protected IMaintenanceStatus maintStatus;
        protected IChangeBuffer<T> changeBuffer;
        protected IChangeSink<T> changeSink;

        /// <summary>
        /// Lets the startup wait end early when a stop is requested before maintenance completes.
        /// Continuations run asynchronously rather than inline on the stopping thread.
        /// </summary>
        private readonly TaskCompletionSource stopRequested = new(TaskCreationOptions.RunContinuationsAsynchronously);

        public ChangeBufferSubscriber(ILogger<ChangeBufferSubscriber<T>> logger, IMaintenanceStatus maintStatus, IChangeBuffer<T> changeBuffer, IChangeSink<T> changeSink)
        {
            this.logger = logger;
            this.maintStatus = maintStatus;
            this.changeBuffer = changeBuffer;
            this.changeSink = changeSink;
        }
        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            try
            {
                var waitForMaintenance = this.maintStatus.WaitForComplete(stoppingToken);
                var waitTask = await Task.WhenAny(waitForMaintenance, this.stopRequested.Task);
                if (waitTask != waitForMaintenance) // キャンセル処理
                    return;

                // Awaiting the finished task again surfaces any exception or cancellation from the
                // maintenance wait, which the catch blocks below handle.
                await waitForMaintenance;
                bool isOutputInfo = false;
                DateTime lastOutputTime = DateTime.MinValue;
                bool isEnd;
                do
                {
                    var preCount = this.changeBuffer.Count;
                    // Backlog logging switches on once 10 or more entries are queued and switches
                    // off when a pass finds the buffer empty. Resetting lastOutputTime makes the
                    // first log after switching on appear at once.
                    if (!isOutputInfo && this.changeBuffer.Count >= 10)
                    {
                        isOutputInfo = true;
                        lastOutputTime = DateTime.MinValue;
                    }
                    if (isOutputInfo)
                    {
                        if (preCount <= 0)
                        {
                            isOutputInfo = false;
                            lastOutputTime = DateTime.MinValue;
                        }

                        var now = DateTime.Now;
                        if (now - lastOutputTime >= TimeSpan.FromSeconds(1))
                        {
                            lastOutputTime = now;
                            this.logger.LogDebug($"ChangeBuffer.Count={preCount}");
                        }
                    }
                    // No cancellation token is passed, so the loop ends only on the end marker
                    // from NotifyFinish and pending changes are drained before the service exits.
                    var (postMsgs, isEnd_2) = await this.changeBuffer.PopAsync(10, CancellationToken.None);
                    isEnd = isEnd_2;
                    if (postMsgs.Count > 0)
                    {
                        try
                        {
                            await this.changeSink.PushChanges(postMsgs);
                        }
                        catch (Exception e)
                        {
                            // A failed publish is logged and that batch is dropped, so the loop
                            // keeps running.
                            this.logger.LogError(e, "Failed to PushChanges");
                        }
                    }

                } while (!isEnd);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e)
            {
                logger.LogError(e, "Error occurred while subscribing");
            }
        }

        protected override ValueTask OnStopRequestedAsync(CancellationToken stoppingToken)
        {
            this.stopRequested.TrySetResult();
            this.changeBuffer.NotifyFinish();
            return ValueTask.CompletedTask;
        }

        protected override void OnWaitingUntilStopped(TimeSpan elapsed)
        {
            this.logger.LogWarning($"Waiting processing... ({elapsed.ToString("g")})");
        }
    }
}
