/*
 * Holds a value and delivers every new value to each subscriber on that subscriber's own
 * background loop. A slow observer therefore neither delays the setter nor delays other observers.
 * Each subscriber gets a queue and a task that calls OnNext in push order. Values are deep-cloned
 * per subscriber, so no two observers share one instance. A new subscriber first receives the
 * current value, and disposing the handle returned by Subscribe stops its loop.
 */
using CYLAREX.EDIUS.Hub.Models;
using System.Collections.Concurrent;

namespace CYLAREX.EDIUS.Hub
{
	public class AsyncObservableProperty<T> : IObservable<T> where T: IDeepCloneable<T>
	{
		class Unsubscriber(AsyncObservableProperty<T> observable, IObserver<T> observer) : IDisposable
		{
			AsyncObservableProperty<T>? observable = observable;
			IObserver<T>? observer = observer;
			/// <summary>
			/// Only the first call unsubscribes; later calls find the fields cleared and do
			/// nothing.
			/// </summary>
			public void Dispose()
			{
				if(observable!=null) {
					observable.Unsubscribe(observer!);
					observable = null;
					observer = null;
				}
			}
		}

		class Invoker : IDisposable
		{
			Task? task;
			BlockingQueue<T> queue = new();
			/// <summary>
			/// Ends only by cancellation, and OnCompleted and OnError are never called. An
			/// exception from OnNext ends the loop and faults the task, and Dispose's Wait then
			/// rethrows it.
			/// </summary>
			async Task InvokerTask(IObserver<T> observer, CancellationToken token)
			{ 
				try {
					while(!token.IsCancellationRequested) {
						var item = await queue.PopAsync(token).ConfigureAwait(false);
						observer.OnNext(item);
					}
				}
				catch(OperationCanceledException) {
				}
			}
			CancellationTokenSource cts = new();
			internal Invoker(IObserver<T> observer) { task=InvokerTask(observer, cts.Token); }
			/// <summary>
			/// Cancels, then waits for the loop to leave PopAsync before the queue and the token
			/// source are disposed. Values still queued are dropped.
			/// </summary>
			public void Dispose() {
				if(task!=null) {
					cts.Cancel();
					task.Wait();
					queue.Dispose();
					cts.Dispose();
					task = null;
				}
			}
			internal void OnChange(T t) { queue.Push(t); }
		}

		T latestValue;
		ConcurrentDictionary<IObserver<T>,Invoker> observers = new();

		public AsyncObservableProperty(T initialValue) { latestValue = initialValue; }

		public T Value { 
			get => latestValue; 
			set {
				latestValue = value;
				// The observers are snapshotted under the same lock as Subscribe, so a value set
				// after a subscription is queued after that subscriber's initial value.
				lock(observers) {
					foreach(var (_,v) in observers.ToArray())
						v.OnChange(value.DeepClone());
				}
			}
		}

		public IDisposable Subscribe(IObserver<T> observer) {
			var invoker = new Invoker(observer);
			lock(observers) {
				observers.GetOrAdd(observer, invoker);
				// Queued inside the lock, so the current value reaches the new observer before any
				// value set afterwards.
				invoker.OnChange(latestValue.DeepClone());
			}
			return new Unsubscriber(this, observer);
		}

		void Unsubscribe(IObserver<T> observer)
		{
			Invoker? invoker;
			lock(observers) {
				observers.TryRemove(observer, out invoker);
			}
			// Disposed outside the lock, because waiting for the delivery loop to end must not
			// block setters or other subscriptions.
			invoker!.Dispose();
		}

		public ICollection<IObserver<T>> GetObservers()
		{
			// ConcurrentDictionary returns a snapshot of the keys, so later subscriptions do not
			// appear in it.
			return observers.Keys;
		}
	}
}
