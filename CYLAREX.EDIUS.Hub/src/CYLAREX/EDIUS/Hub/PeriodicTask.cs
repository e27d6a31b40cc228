/*
 * Runs an action or async function repeatedly. Each run waits dueTime, then alternates a call with
 * a wait of period until cancelled. Cancellation during a wait or call ends the loop quietly.
 * Other exceptions propagate and stop it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
namespace CYLAREX.EDIUS.Hub;
public class PeriodicTask
{
    public static async Task Run(Action action, TimeSpan dueTime, TimeSpan period, CancellationToken cancellationToken)
    {
        try
        {
            await Task.Delay(dueTime, cancellationToken);

            while (!cancellationToken.IsCancellationRequested)
            {
                action();
                await Task.Delay(period, cancellationToken);
            }
        }
        catch (OperationCanceledException) 
        { 
        }
    }

    /// <summary>
    /// Without a token, the loop only stops if the action throws.
    /// </summary>
    public static Task Run(Action action, TimeSpan dueTime, TimeSpan period)
    {
        return Run(action, dueTime, period, CancellationToken.None);
    }

    public static async Task Run(Func<CancellationToken, Task> func, TimeSpan dueTime, TimeSpan period, CancellationToken cancellationToken)
    {
        try
        {
            await Task.Delay(dueTime, cancellationToken);

            while (!cancellationToken.IsCancellationRequested)
            {
                // Awaits the call before starting the next delay, so calls never overlap and
                // period runs from the end of one call.
                await func(cancellationToken);
                await Task.Delay(period, cancellationToken);
            }
        }
        catch (OperationCanceledException) 
        {
        }
    }
    public static async Task Run(Func<Task> func, TimeSpan dueTime, TimeSpan period, CancellationToken cancellationToken)
    {
        // Wraps the tokenless function so it reuses the token-aware loop.
        await Run(_ => func(), dueTime, period, cancellationToken);
    }
}
