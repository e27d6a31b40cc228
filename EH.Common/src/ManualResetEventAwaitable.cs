/*
 * Manual-reset event with async waits. It is built on a semaphore that holds one permit while the
 * event is set. A wait takes the permit and puts it back, so every waiter passes while the event
 * is set. The flag makes repeated Set or Reset calls add or remove the permit only once.
 */
namespace CYLAREX.EDIUS.Hub
{
	public class ManualResetEventAwaitable : IDisposable
	{
		int signal;
		SemaphoreSlim? sem = new (0);

		public ManualResetEventAwaitable() { }
		public ManualResetEventAwaitable(bool initialState)
		{
			if(initialState) Set();
		}

		public void Dispose()
		{
			sem?.Dispose();
			sem = null;
		}

		public async Task WaitAsync(CancellationToken cancellation)
		{
			// Putting the permit back lets the next waiter through too.
			await sem!.WaitAsync(cancellation).ConfigureAwait(false);
			sem.Release();
		}

		public async Task<bool> WaitAsync(int timeout, CancellationToken cancellation)
		{
			if(!await sem!.WaitAsync(timeout, cancellation).ConfigureAwait(false))
				return false;
			sem.Release();
			return true;
		}

		public void Set() {
			if(Interlocked.Exchange(ref signal,1)==0) {
				sem!.Release();
			}
		}
		public void Reset() {
			if(Interlocked.Exchange(ref signal,0)==1) {
				// Blocks until the permit is returned if a waiter is holding it at that moment.
				sem!.Wait();
			}
		}
	}
}
