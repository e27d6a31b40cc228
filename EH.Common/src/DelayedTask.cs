/*
 * Runs an action on a background loop each time the timer's due time passes. Resume queues a due
 * time, Suspend holds the loop after its delay until the next Resume, and StopAsync cancels the
 * loop. Several Resume calls made before the loop fires lead to one run, after each queued due
 * time has passed.
 */
namespace CYLAREX.EDIUS.Hub
{
	public class DelayedTask : IDisposable
	{
		Task? task;
		WaitableTimerAwaitable? timer = new();
		CancellationTokenSource? cancellationSource = new();

		public DelayedTask(Action action)
			=> task = TimerProc(action);
		/// <summary>
		/// Schedules the first run delayTime milliseconds from now.
		/// </summary>
		public DelayedTask(int delayTime, Action action) : this(action)
			=> Resume(delayTime);

		async Task TimerProc(Action action)
		{
			var token = cancellationSource!.Token;
			while (!token.IsCancellationRequested)
			{
				try {
					await timer!.WaitAsync(token).ConfigureAwait(false);
				}
				catch (OperationCanceledException) {
					break;
				}
				action();
			}
		}

		public void Dispose()
		{
			try {
				// Waits for the loop to end and ignores any failure, so disposal goes on.
				StopAsync().Wait();
			}
			catch { }
			task?.Dispose();
			task = null;
			timer?.Dispose();
			timer = null;
			cancellationSource?.Dispose();
			cancellationSource = null;
		}

		public async Task StopAsync() {
			if(task!=null) {
				cancellationSource!.Cancel();
				await task;
			}
		}

		public void Resume(int delayTime) => timer!.SetDueTime(delayTime);
		public void Suspend() => timer!.Suspend();
	}
}
