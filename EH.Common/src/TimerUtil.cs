/*
 * Timing helpers based on Stopwatch ticks, and two awaitable timers driven by a queue of absolute
 * due ticks. WaitableTimerAwaitable waits through every due time queued so far and also needs its
 * enable signal set, which lets Suspend hold it. OnetimeTimerAwaitable waits until the earliest
 * due time it has seen. After that it stays expired, so later waits return at once.
 */
using System.Diagnostics;

namespace CYLAREX.EDIUS.Hub
{
	internal static class TimerUtil
	{
		internal static long TicksPerSecond {get;} = Stopwatch.Frequency;
		internal static long CurrentTick => Stopwatch.GetTimestamp();

		internal static long MillisecondsToTicks(int milliseconds)
		{
			// Rounds up. At 10,000,000 ticks per second, 1 ms gives 10,000 ticks.
			return (long)Math.Ceiling(milliseconds / 1000.0 * TicksPerSecond);
		}

		internal static int TicksToMilliseconds(long ticks)
		{
			// Zero or negative gives 0. Rounding up keeps a delay from ending before the due tick:
			// 15,001 ticks at 10 MHz is 1.5001 ms, which gives 2. Results are capped at
			// int.MaxValue.
			if (ticks <= 0) return 0;
			double value = Math.Ceiling(ticks / (double)TicksPerSecond * 1000.0);
			return value >= int.MaxValue? int.MaxValue: (int)value;
		}
	}

	public class WaitableTimerAwaitable : IDisposable
	{
		public void Dispose()
		{
			ticks?.Dispose();
			ticks = null;
			enabledSignal?.Dispose();
			enabledSignal = null;
		}

		// 停止次回の呼び出しまで
		public void Suspend() {
			// WaitAsync checks this signal after each delay, so a pending wait stops there.
			enabledSignal!.Reset();
		}

		public void SetDueTime(int dueTime) {
			ticks!.Push(TimerUtil.CurrentTick + TimerUtil.MillisecondsToTicks(dueTime));
			enabledSignal!.Set();
		}

		public async Task WaitAsync(CancellationToken cancellation)
		{
			// Waits for the first SetDueTime.
			var dueTick = await ticks!.PopAsync(cancellation).ConfigureAwait(false);
			do {
				long timeLeft = dueTick - TimerUtil.CurrentTick;
				if(timeLeft>0) {
					int timerLeft = TimerUtil.TicksToMilliseconds(timeLeft);
					await Task.Delay(timerLeft, cancellation).ConfigureAwait(false);
				}
				// Passes straight through unless Suspend has cleared the signal.
				await enabledSignal!.WaitAsync(cancellation).ConfigureAwait(false);
			} while (ticks!.Pop(0, cancellation, out dueTick));
			return;
		}

		BlockingQueue<long>? ticks = new();
		ManualResetEventAwaitable? enabledSignal = new();
	}

	public class OnetimeTimerAwaitable : IDisposable
	{
		public void Dispose()
		{
			ticks?.Dispose();
			ticks = null;
		}

		public void SetDueTime(int dueTime) 
			=> ticks!.Push(TimerUtil.CurrentTick + TimerUtil.MillisecondsToTicks(dueTime));

		public async Task WaitAsync(CancellationToken cancellation)
		{
			long targetTick = await ticks!.PopAsync(cancellation).ConfigureAwait(false);
			while(true) {
				long now = TimerUtil.CurrentTick;
				var timeLeft = targetTick - now;
				if(timeLeft<=0) {
					// Pushes the current tick back so every later WaitAsync finds an expired time
					// and returns at once.
					ticks.Push(now);
					break;
				}
				int timerLeft = TimerUtil.TicksToMilliseconds(timeLeft);
				// On timeout this returns the default 0. That is below any target, so the next
				// pass ends the wait.
				long newTargetTick = await ticks.PopAsync(timerLeft, cancellation).ConfigureAwait(false);
				// Keeps the earlier due time; a later one pushed meanwhile is ignored.
				if(targetTick>newTargetTick) targetTick = newTargetTick;
			}
		}

		BlockingQueue<long>? ticks = new();
	}

}
