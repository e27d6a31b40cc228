/*
 * Lets threads or tasks wait until CountDown has been called a given number of times. The opening
 * releases the semaphore by int.MaxValue, so current and later waits all pass.
 */
namespace CYLAREX.EDIUS.Hub
{
	public class CountdownLatch : IDisposable
	{
		int initialCount;
		SemaphoreSlim? signal = new (0);

		public CountdownLatch(int initialCount)
		{
			this.initialCount = initialCount;
			// A count of zero or less starts open.
			if(initialCount <= 0) {
				signal.Release(int.MaxValue);
			}
		}

		public void Dispose()
		{
			signal?.Dispose();
			signal = null;
		}

		public void CountDown()
		{
			// Only the call that reaches exactly zero opens the latch. With a count of 2, the
			// first call leaves 1 and the second opens it; further calls go negative and release
			// nothing.
			if(Interlocked.Decrement(ref initialCount)==0) {
				signal!.Release(int.MaxValue);
			}
		}

		public void Wait()
			=>Wait(CancellationToken.None);

		public void Wait(CancellationToken cancellationToken)
			=>signal!.Wait(cancellationToken);

		public bool Wait(int timeout, CancellationToken cancellationToken)
			=>signal!.Wait(timeout, cancellationToken);

		public Task WaitAsync()
			=>WaitAsync(CancellationToken.None);

		public Task WaitAsync(CancellationToken cancellationToken)
			=> signal!.WaitAsync(cancellationToken);

		public Task<bool> WaitAsync(int timeout, CancellationToken cancellationToken)
			=> signal!.WaitAsync(timeout, cancellationToken);
	}
}
