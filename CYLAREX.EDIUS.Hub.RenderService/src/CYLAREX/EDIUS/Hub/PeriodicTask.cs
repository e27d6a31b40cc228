/*
 * Runs an action or async function again and again: it waits dueTime once, then calls it and waits
 * period before each next call, until the token is canceled. The async form awaits each call, so
 * period counts from the end of one run to the start of the next. Cancellation during the first
 * wait throws out of Run, while cancellation during a period wait ends the loop quietly. An
 * exception from the callback leaves the loop and faults the returned task.
 */
using System.Threading;
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace CYLAREX.EDIUS.Hub
{
    public class PeriodicTask
    {
        /// <summary>
        /// Run func with Timer
        /// </summary>
        /// <param name="dueTime">Expiration Pre-period</param>
        /// <param name="period">Recurring interlaces</param>
        public static async Task Run(Action action, TimeSpan dueTime, TimeSpan period, CancellationToken cancellationToken)
        {
            // 初始等待dueTime
            await Task.Delay(dueTime, cancellationToken);
            while (!cancellationToken.IsCancellationRequested)
            {
                action.Invoke();
                try
                {
                    await Task.Delay(period, cancellationToken);
                }
                catch (OperationCanceledException)
                {
                    break;
                }
            }
        }
        /// <summary>
        /// With CancellationToken.None the loop never stops on its own.
        /// </summary>
        public static Task Run(Action action, TimeSpan dueTime, TimeSpan period)
        {
            return Run(action, dueTime, period, CancellationToken.None);
        }
        public static async Task Run(Func<CancellationToken,Task> func, TimeSpan dueTime, TimeSpan period, CancellationToken cancellationToken)
        {
            // 初始等待dueTime
            await Task.Delay(dueTime, cancellationToken);
            while (!cancellationToken.IsCancellationRequested)
            {
                await func.Invoke(cancellationToken);
                try
                {
                    await Task.Delay(period, cancellationToken);
                }
                catch (OperationCanceledException)
                {
                    break;
                }
            }
        }
        public static Task Run(Func<Task> func, TimeSpan dueTime, TimeSpan period, CancellationToken cancellationToken)
        {
            // Adapts a token-less function by ignoring the token the loop passes in.
            return Run((_)=> func.Invoke(), dueTime, period, cancellationToken);
        }
    }
}
