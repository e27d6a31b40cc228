/*
 * Checks that disposing a subscription does not hang while the observer's OnNext callback is still
 * running and about to set the property's own value.
 */
using CYLAREX.EDIUS.Hub;
using CYLAREX.EDIUS.Hub.Models;

namespace Common.Tests;

// EH.Common AsyncObservableProperty: the API Gateway's server status, watched by its subscribers.
public class AsyncObservablePropertyTests
{
    class Status : IDeepCloneable<Status>
    {
        public int n;
        public Status DeepClone() => new() { n = n };
    }

    class Observer(Action<Status> onNext) : IObserver<Status>
    {
        public void OnCompleted() { }
        public void OnError(Exception error) { }
        public void OnNext(Status value) => onNext(value);
    }

    [Fact]
    public async Task Unsubscribing_while_the_observer_sets_the_value_completes()
    {
        var property = new AsyncObservableProperty<Status>(new Status());
        using var entered = new ManualResetEventSlim();
        using var gate = new ManualResetEventSlim();
        var first = true;
        // The callback blocks only on its first call. It signals entered, waits on gate, then sets
        // the value, and Dispose has to get through that while it waits.
        var subscription = property.Subscribe(new Observer(v =>
        {
            if (!first) return;
            first = false;
            entered.Set();
            gate.Wait();
            property.Value = new Status { n = v.n + 1 };
        }));
        Assert.True(entered.Wait(TimeSpan.FromSeconds(10)));

        // Dispose runs on another thread while the callback is blocked. The 300 ms delay gives it
        // time to start before the gate opens.
        var unsubscribe = Task.Run(subscription.Dispose);
        await Task.Delay(300);
        gate.Set();

        Assert.Same(unsubscribe, await Task.WhenAny(unsubscribe, Task.Delay(TimeSpan.FromSeconds(10))));
        // The value read back is 1: the callback's single set took it from 0 to 1.
        Assert.Equal(1, property.Value.n);
    }
}
