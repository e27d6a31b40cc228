/*
 * Runs a stage over every item of a sequence on a fixed number of worker tasks. The items reach
 * the workers through a bounded BlockingQueue, together with their position in the sequence. The
 * caller's thread or task produces the items, then queues one end marker per worker and waits for
 * all workers. If a stage throws, that worker cancels the others and the producer, and the
 * exception comes back out of the final wait. The two methods differ only in async or blocking
 * waits.
 */
namespace CYLAREX.EDIUS.Hub
{
	public static class BlockingQueueExtensions
	{
		public static async Task PipelineTaskAsync<TSource>(this IEnumerable<TSource> source, int pipeCapacity, Action<TSource,int> stage, int concurrency)
		{
			// With no workers, nothing would consume the queue.
			if(concurrency <= 0) throw new ArgumentException(nameof(concurrency));
			using var cts = new CancellationTokenSource();
			using var q = new BlockingQueue<(TSource item, int index, bool eod)>(pipeCapacity);
			var tasks = Enumerable.Range(0, concurrency).Select(_ => Task.Run(async () => {
				try {
					var msg = await q.PopAsync(cts.Token).ConfigureAwait(false);
					while(!msg.eod) {
						// Workers take items in any order, so the index, not the call order, gives
						// an item's position.
						stage(msg.item, msg.index);
						msg = await q.PopAsync(cts.Token).ConfigureAwait(false);
					}
				}
				catch(OperationCanceledException) {
				}
				catch {
					// The end markers below are pushed without a token. With the workers gone, a
					// full queue would block those pushes forever, so the capacity limit is
					// lifted.
					cts.Cancel();
					q.CancelBlocking();
					throw;
				}
			})).ToArray();
			try {
				int index = 0;
				foreach(var item in source) {
					await q.PushAsync((item, index, false), cts.Token).ConfigureAwait(false);
					++index;
				}
			}
			catch(OperationCanceledException) {
			}
			finally {
				// Each worker exits after taking exactly one marker, so concurrency 3 needs three
				// markers. They are pushed even after cancellation so every worker still waiting
				// ends.
				for(int i = 0; i < concurrency; ++i) {
					await q.PushAsync((default!, -1, true)).ConfigureAwait(false);
				}
				// Rethrows the first stage exception after every worker has finished.
				await Task.WhenAll(tasks).ConfigureAwait(false);
			}
		}

		/// <summary>
		/// Blocking counterpart of PipelineTaskAsync: the calling thread produces the items and
		/// waits.
		/// </summary>
		public static void PipelineTask<TSource>(this IEnumerable<TSource> source, int pipeCapacity, Action<TSource, int> stage, int concurrency)
		{
			if(concurrency <= 0) throw new ArgumentException(nameof(concurrency));
			using var cts = new CancellationTokenSource();
			using var q = new BlockingQueue<(TSource item, int index, bool eod)>(pipeCapacity);
			var tasks = Enumerable.Range(0, concurrency).Select(_ => Task.Run(() => {
				try {
					var msg = q.Pop(cts.Token);
					while(!msg.eod) {
						stage(msg.item, msg.index);
						msg = q.Pop(cts.Token);
					}
				}
				catch(OperationCanceledException) {
				}
				catch {
					cts.Cancel();
					q.CancelBlocking();
					throw;
				}
			})).ToArray();
			try {
				int index = 0;
				foreach(var item in source) {
					q.Push((item, index, false), cts.Token);
					++index;
				}
			}
			catch(OperationCanceledException) {
			}
			finally {
				for(int i = 0; i < concurrency; ++i) {
					q.Push((default!, -1, true));
				}
				// Task.Wait wraps a stage exception in an AggregateException.
				Task.WhenAll(tasks).Wait();
			}
		}

	}
}
