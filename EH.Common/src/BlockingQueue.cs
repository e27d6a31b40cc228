/*
 * FIFO queue whose pops wait for an item and whose pushes wait for free space when a capacity is
 * set. countSem counts the items in the queue, and availableSem counts the free slots.
 * availableSem exists only when the capacity is above zero. Every push takes a slot, enqueues,
 * then releases a count. Every pop takes a count, dequeues, then returns a slot. Variants add
 * cancellation, timeouts and async waits.
 */
using System.Collections.Concurrent;

namespace CYLAREX.EDIUS.Hub
{
	public class BlockingQueue<T>(int capacity) : IDisposable
	{
		#region API
		/// <summary>
		/// A capacity of zero or less gives an unbounded queue, and pushes never wait.
		/// </summary>
		public BlockingQueue() : this(0) { }

		public int Capacity { get; } = capacity;

		public int Count => items.Count;

		public bool IsEmpty => items.IsEmpty;

		public void Dispose()
		{
			this.availableSem?.Dispose();
			this.countSem.Dispose();
		}

		/// <summary>
		/// Lifts the capacity limit so that blocked and later pushers proceed. For example, with
		/// capacity 4 and 1 free slot, 2147483643 permits are added, which brings the count to
		/// int.MaxValue minus 3. Pops are unaffected.
		/// </summary>
		public void CancelBlocking()
		{
			if(this.availableSem!=null)
				this.availableSem.Release(int.MaxValue - Math.Max(availableSem.CurrentCount,Capacity));
		}

		#region Push

		public void Push(T item)
			=> Push(item, CancellationToken.None);

		public void Push(T item, CancellationToken cancellationToken)
		{
			availableSem?.Wait(cancellationToken);
			items.Enqueue(item);
			// Released only after Enqueue, so countSem never exceeds the number of queued items.
			countSem.Release();
		}

		public bool Push(T item, int timeout, CancellationToken cancellationToken)
		{
			// On an unbounded queue the expression becomes null ?? false and the push goes ahead.
			// It returns false only when a bounded queue finds no slot within the timeout.
			if(!availableSem?.Wait(timeout, cancellationToken) ?? false)
				return false;
			items.Enqueue(item);
			countSem.Release();
			return true;
		}

		public Task PushAsync(T item)
			=> PushAsync(item, CancellationToken.None);

		public async Task PushAsync(T item, CancellationToken cancellationToken)
		{
			if(availableSem!=null)
				await availableSem.WaitAsync(cancellationToken).ConfigureAwait(false);
			items.Enqueue(item);
			countSem.Release();
		}

		public async Task<bool> PushAsync(T item, int timeout, CancellationToken cancellationToken)
		{
			if(availableSem!=null) {
				var r = await availableSem.WaitAsync(timeout, cancellationToken).ConfigureAwait(false);
				if(!r) return false;
			}
			items.Enqueue(item);
			countSem.Release();
			return true;
		}
		#endregion

		#region Pop
		public T Pop()
			=> Pop(CancellationToken.None);

		public T Pop(CancellationToken cancellationToken)
		{
			countSem.Wait(cancellationToken);
			// A count granted by countSem always has a matching item, so this dequeue is expected
			// to succeed.
			if(!items.TryDequeue(out T? item)) throw new Exception();
			availableSem?.Release();
			return item;
		}

		/// <summary>
		/// On timeout it returns false and sets result to default.
		/// </summary>
		public bool Pop(int timeout, CancellationToken cancellationToken, out T? result)
		{
			if(!countSem.Wait(timeout, cancellationToken)) {
				result = default;
				return false;
			}
			if(!items.TryDequeue(out result)) throw new Exception();
			availableSem?.Release();
			return true;
		}

		public Task<T> PopAsync()
			=> PopAsync(CancellationToken.None);

		public async Task<T> PopAsync(CancellationToken cancellationToken)
		{
			await countSem.WaitAsync(cancellationToken).ConfigureAwait(false);
			if(!items.TryDequeue(out T? item)) throw new Exception();
			availableSem?.Release();
			return item;
		}

		/// <summary>
		/// On timeout it returns def, which the caller cannot tell apart from a queued item with
		/// the same value.
		/// </summary>
		public async Task<T> PopAsync(int timeout, CancellationToken cancellationToken, T def=default!)
		{
			if(!await countSem.WaitAsync(timeout, cancellationToken).ConfigureAwait(false)) {
				return def;
			}
			if(!items.TryDequeue(out T? item)) throw new Exception();
			availableSem?.Release();
			return item;
		}
		#endregion
		#endregion

		#region Detail
		readonly ConcurrentQueue<T> items = [];
		readonly SemaphoreSlim countSem = new(0);
		/// <summary>
		/// Null when the capacity is zero or less; each push and pop checks for this.
		/// </summary>
		readonly SemaphoreSlim? availableSem = capacity > 0 ? new(capacity) : null;
		#endregion
	}
}
