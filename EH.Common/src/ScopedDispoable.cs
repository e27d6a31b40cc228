/*
 * These helpers tie cleanup to a using block. The two structs run a stored delegate on disposal
 * and then drop it. ScopedDisposer owns at most one disposable, which can be attached or detached.
 * ScopedMultiDisposer disposes a list of them and collects every failure before throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CYLAREX.EDIUS.Hub;

/// <summary>
/// Because this is a struct, each copy keeps its own delegate; clearing the delegate after Dispose
/// only stops that same copy from running it twice.
/// </summary>
public struct ScopedDisposable : IDisposable
{
    private Action? onDispose;

    public ScopedDisposable(Action? onDispose)
    {
        this.onDispose = onDispose;
    }

    public void Dispose()
    {
        onDispose?.Invoke();
        onDispose = default;
    }
}

public struct ScopedDisposableAsync : IAsyncDisposable
{
    private Func<Task>? onDispose;

    public ScopedDisposableAsync(Func<Task>? onDispose)
    {
        this.onDispose = onDispose;
    }

    /// <summary>
    /// The delegate is cleared before it is invoked, so a second call returns a completed task even
    /// if the first task has not finished.
    /// </summary>
    public ValueTask DisposeAsync()
    {
        var t = onDispose;
        onDispose = default;
        if (t == null) return ValueTask.CompletedTask;
        return new ValueTask(t.Invoke());
    }
}

public class ScopedDisposer : IDisposable
{
    private IDisposable? _disposable;

    public ScopedDisposer() { }
    public ScopedDisposer(IDisposable? disposable)
    {
        _disposable = disposable;
    }

    public void Attach(IDisposable d)
    {
        if (_disposable != null) throw new InvalidOperationException("Already has a disposable.");
        _disposable = d;
    }

    /// <summary>
    /// Returns the held object and gives up ownership of it, so a later Dispose does nothing.
    /// </summary>
    public IDisposable? Detach()
    {
        var d = _disposable;
        _disposable = null;
        return d;
    }

    public void Dispose()
    {
        _disposable?.Dispose();
        _disposable = default;
    }
}

public class ScopedMultiDisposer : IDisposable
{
    private List<IDisposable>? _disposables;

    public ScopedMultiDisposer() { }
    public ScopedMultiDisposer(IEnumerable<IDisposable>? disposables)
    {
        _disposables = disposables?.ToList();
    }

    public void Add(IDisposable d)
    {
        if (_disposables == null) _disposables = new List<IDisposable>();
        _disposables.Add(d);
    }

    public void Dispose()
    {
        DisposeAll(_disposables);
        _disposables = null;
    }

    /// <summary>
    /// Disposes every item in order and skips nulls; a throwing item does not stop the rest. With
    /// three items where the second throws, the third is still disposed, and then an
    /// AggregateException with one inner exception is thrown.
    /// </summary>
    public static void DisposeAll(IEnumerable<IDisposable>? disposables)
    {
        List<Exception>? exceptions = null;
        if (disposables != null)
        {
            foreach (var d in disposables)
            {
                try
                {
                    d?.Dispose();
                }
                catch (Exception ex)
                {
                    (exceptions ??= new List<Exception>()).Add(ex);
                }
            }
        }
        if (exceptions != null) throw new AggregateException(exceptions);
    }
}
