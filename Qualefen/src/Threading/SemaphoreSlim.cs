/*
 * Wraps System.Threading.SemaphoreSlim behind ISemaphoreSlim, forwarding Wait, WaitAsync and
 * Release directly. It adds Enter methods that return an Owned guard for the acquired slot. Each
 * Enter builds a new SemaphoreSlimGuard over this wrapper, waits through that guard, and returns
 * it. Disposing the Owned disposes the guard, which releases what it acquired. The timed overloads
 * throw TimeoutException rather than return a guard without a slot.
 */
namespace Qualefen.Threading;

using Autofac.Features.OwnedInstances;

using Qualefen.Extensions;

using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;

public class SemaphoreSlim : ISemaphoreSlim
{
    private readonly SemaphoreSlimGuardFactory m_guardFactory;

    private readonly System.Threading.SemaphoreSlim m_systemSemaphoreSlim;

    public SemaphoreSlim(SemaphoreSlimGuardFactory guardFactory)
    {
        // An initial count of 1 lets one holder in at a time. No maximum is given, so Release can
        // raise the count above 1.
        m_systemSemaphoreSlim = new System.Threading.SemaphoreSlim(1);
        m_guardFactory = guardFactory.ThrowIfNull(nameof(guardFactory));
    }

    public SemaphoreSlim(int initialCount, SemaphoreSlimGuardFactory guardFactory)
    {
        m_systemSemaphoreSlim = new System.Threading.SemaphoreSlim(initialCount);
        m_guardFactory = guardFactory.ThrowIfNull(nameof(guardFactory));
    }

    public SemaphoreSlim(int initialCount, int maxCount, SemaphoreSlimGuardFactory guardFactory)
    {
        m_systemSemaphoreSlim = new System.Threading.SemaphoreSlim(initialCount, maxCount);
        m_guardFactory = guardFactory.ThrowIfNull(nameof(guardFactory));
    }

    [ExcludeFromCodeCoverage]
    public int CurrentCount => m_systemSemaphoreSlim.CurrentCount;

    /// <summary>
    /// If the wait throws, for example on cancellation, the exception propagates and the guard has
    /// already lowered its count again, so no slot is held.
    /// </summary>
    public Owned<ISemaphoreSlimGuard> Enter(CancellationToken cancellationToken = default)
    {
        var guard = CreateGuard();

        guard.Value.Wait(cancellationToken);

        return guard;
    }

    /// <summary>
    /// Throws TimeoutException when the wait times out, so the caller never receives a guard for
    /// a slot that was not acquired.
    /// </summary>
    public Owned<ISemaphoreSlimGuard> Enter(TimeSpan timeout, CancellationToken cancellationToken = default)
    {
        var guard = CreateGuard();

        // On timeout the guard has already put its count back to 0, so the exception leaves
        // nothing to release.
        if (!guard.Value.Wait(timeout, cancellationToken))
        {
            throw new TimeoutException();
        }

        return guard;
    }

    public async Task<Owned<ISemaphoreSlimGuard>> EnterAsync(CancellationToken cancellationToken = default)
    {
        var guard = CreateGuard();

        // ConfigureAwait(false) lets the method resume without returning to a captured
        // synchronization context.
        await guard.Value
                   .WaitAsync(cancellationToken)
                   .ConfigureAwait(false);

        return guard;
    }

    /// <summary>
    /// As with the synchronous timed Enter, a timed-out wait throws TimeoutException instead of
    /// returning a guard.
    /// </summary>
    public async Task<Owned<ISemaphoreSlimGuard>> EnterAsync(TimeSpan timeout, CancellationToken cancellationToken = default)
    {
        var guard = CreateGuard();

        if (!await guard.Value
                        .WaitAsync(timeout, cancellationToken)
                        .ConfigureAwait(false))
        {
            throw new TimeoutException();
        }

        return guard;
    }

    [ExcludeFromCodeCoverage]
    public int Release()
    {
        // Releases straight on the system semaphore, outside any guard's count. It pairs with the
        // plain Wait methods below, not with Enter.
        return m_systemSemaphoreSlim.Release();
    }

    [ExcludeFromCodeCoverage]
    public int Release(int releaseCount)
    {
        return m_systemSemaphoreSlim.Release(releaseCount);
    }

    [ExcludeFromCodeCoverage]
    public void Wait()
    {
        m_systemSemaphoreSlim.Wait();
    }

    [ExcludeFromCodeCoverage]
    public void Wait(CancellationToken cancellationToken)
    {
        m_systemSemaphoreSlim.Wait(cancellationToken);
    }

    [ExcludeFromCodeCoverage]
    public bool Wait(TimeSpan timeout)
    {
        return m_systemSemaphoreSlim.Wait(timeout);
    }

    [ExcludeFromCodeCoverage]
    public bool Wait(TimeSpan timeout, CancellationToken cancellationToken)
    {
        return m_systemSemaphoreSlim.Wait(timeout, cancellationToken);
    }

    [ExcludeFromCodeCoverage]
    public Task WaitAsync()
    {
        return m_systemSemaphoreSlim.WaitAsync();
    }

    [ExcludeFromCodeCoverage]
    public Task WaitAsync(CancellationToken cancellationToken)
    {
        return m_systemSemaphoreSlim.WaitAsync(cancellationToken);
    }

    [ExcludeFromCodeCoverage]
    public Task<bool> WaitAsync(TimeSpan timeout)
    {
        return m_systemSemaphoreSlim.WaitAsync(timeout);
    }

    [ExcludeFromCodeCoverage]
    public Task<bool> WaitAsync(TimeSpan timeout, CancellationToken cancellationToken)
    {
        return m_systemSemaphoreSlim.WaitAsync(timeout, cancellationToken);
    }

    private Owned<ISemaphoreSlimGuard> CreateGuard()
    {
        var guard = new SemaphoreSlimGuard(this);

        // The guard is both the value and the lifetime of the Owned. Disposing the Owned therefore
        // disposes the guard and releases its acquired slots.
        return new Owned<ISemaphoreSlimGuard>(guard, guard);
    }
}
