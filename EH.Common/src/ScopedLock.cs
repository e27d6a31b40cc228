/*
 * Wraps SemaphoreSlim acquisition in a disposable struct that releases the semaphore only if it
 * was actually acquired. Overloads without a timeout block until they acquire it, or throw on
 * cancellation with nothing to release. Overloads with a timeout return an unheld lock when time
 * runs out, so callers must check IsLocked.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CYLAREX.EDIUS.Hub;

public struct ScopedSemaphoreSlimLock : IDisposable
{
    private SemaphoreSlim sem;
    private bool locked;

    public ScopedSemaphoreSlimLock(SemaphoreSlim sem, bool locked)
    {
        this.locked = locked;
        this.sem = sem;
    }

    public void Dispose()
    {
        Unlock();
    }

    public void Unlock()
    {
        if (locked)
        {
            sem.Release();
        }
        // Clearing the flag means repeated Unlock or Dispose calls on the same copy release only
        // once, but a copy made while locked would release again.
        locked = false;
    }

    public bool IsLocked => locked;
}

public static class ScopedLockExtensions
{
    public static ScopedSemaphoreSlimLock ScopedLock(this SemaphoreSlim sem)
    {
        sem.Wait();
        return new(sem, locked: true);
    }

    public static ScopedSemaphoreSlimLock ScopedLock(this SemaphoreSlim sem, CancellationToken cancellation)
    {
        sem.Wait(cancellation);
        return new(sem, locked: true);
    }

    public static ScopedSemaphoreSlimLock ScopedLock(this SemaphoreSlim sem, int timeout)
    {
        // The timeout is in milliseconds: -1 waits forever and 0 tries only once. Wait returns
        // false when the timeout expires.
        return new(sem, locked: sem.Wait(timeout));
    }

    public static ScopedSemaphoreSlimLock ScopedLock(this SemaphoreSlim sem, int timeout, CancellationToken cancellation)
    {
        return new(sem, locked: sem.Wait(timeout, cancellation));
    }

    public static async Task<ScopedSemaphoreSlimLock> ScopedLockAsync(this SemaphoreSlim sem)
    {
        await sem.WaitAsync().ConfigureAwait(false);
        return new(sem, locked: true);
    }

    public static async Task<ScopedSemaphoreSlimLock> ScopedLockAsync(this SemaphoreSlim sem, CancellationToken cancellation)
    {
        await sem.WaitAsync(cancellation).ConfigureAwait(false);
        return new(sem, locked: true);
    }

    public static async Task<ScopedSemaphoreSlimLock> ScopedLockAsync(this SemaphoreSlim sem, int timeout)
    {
        return new(sem, locked: await sem.WaitAsync(timeout).ConfigureAwait(false));
    }

    public static async Task<ScopedSemaphoreSlimLock> ScopedLockAsync(this SemaphoreSlim sem, int timeout, CancellationToken cancellation)
    {
        return new(sem, locked: await sem.WaitAsync(timeout, cancellation).ConfigureAwait(false));
    }
}
