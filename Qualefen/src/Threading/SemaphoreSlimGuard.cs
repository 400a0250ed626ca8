/*
 * Tracks how many slots one holder has taken from an ISemaphoreSlim and gives them all back on
 * dispose. Each Wait raises m_acquireCount before waiting and lowers it again if the wait throws
 * or times out. Release lowers the count and releases one slot. After dispose the semaphore
 * reference is dropped, and every Wait or Release throws ObjectDisposedException.
 */
namespace Qualefen.Threading;

using System;
using System.Threading;
using System.Threading.Tasks;

public class SemaphoreSlimGuard : ISemaphoreSlimGuard
{
    private ISemaphoreSlim? m_semaphore;

    /// <summary>
    /// Equals successful waits minus releases. For example, two Waits and one Release leave 1, and
    /// Dispose releases that one slot.
    /// </summary>
    private int m_acquireCount;

    private bool m_isDisposed;

    public SemaphoreSlimGuard(ISemaphoreSlim semaphore)
    {
        m_semaphore = semaphore ?? throw new ArgumentNullException(nameof(semaphore));
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposing && !m_isDisposed)
        {
            // The flag is set first, so a repeated Dispose skips the release and does not return
            // slots twice.
            m_isDisposed = true;

            if (m_acquireCount > 0)
            {
                // All outstanding slots go back in one call. If Release was called more often than
                // Wait, the count is not above 0 and nothing is released.
                m_semaphore!.Release(m_acquireCount);
            }

            // Later calls fail in ThrowIfDisposed before they could reach this null reference.
            m_semaphore = null;
        }
    }

    public int Release()
    {
        ThrowIfDisposed();

        System.Threading.Interlocked.Decrement(ref m_acquireCount);

        return m_semaphore!.Release();
    }

    public void Wait(CancellationToken cancellationToken = default)
    {
        ThrowIfDisposed();

        // The count is raised before the wait and undone in the catch, so a wait cancelled with an
        // exception leaves the count unchanged.
        System.Threading.Interlocked.Increment(ref m_acquireCount);

        try
        {
            m_semaphore!.Wait(cancellationToken);
        }
        catch (Exception)
        {
            System.Threading.Interlocked.Decrement(ref m_acquireCount);

            throw;
        }
    }

    public bool Wait(TimeSpan timeout, CancellationToken cancellationToken = default)
    {
        ThrowIfDisposed();

        System.Threading.Interlocked.Increment(ref m_acquireCount);

        try
        {
            // A false result (timeout) lowers the count again, since no slot was taken.
            bool acquired = m_semaphore!.Wait(timeout, cancellationToken);

            if (!acquired)
            {
                System.Threading.Interlocked.Decrement(ref m_acquireCount);
            }

            return acquired;
        }
        catch (Exception)
        {
            System.Threading.Interlocked.Decrement(ref m_acquireCount);

            throw;
        }
    }

    public async Task WaitAsync(CancellationToken cancellationToken = default)
    {
        ThrowIfDisposed();

        System.Threading.Interlocked.Increment(ref m_acquireCount);

        try
        {
            await m_semaphore!
                  .WaitAsync(cancellationToken)
                  .ConfigureAwait(false);
        }
        catch (Exception)
        {
            System.Threading.Interlocked.Decrement(ref m_acquireCount);

            throw;
        }
    }

    public async Task<bool> WaitAsync(TimeSpan timeout, CancellationToken cancellationToken = default)
    {
        ThrowIfDisposed();

        System.Threading.Interlocked.Increment(ref m_acquireCount);

        try
        {
            bool acquired = await m_semaphore!
                         .WaitAsync(timeout, cancellationToken)
                         .ConfigureAwait(false);

            if (!acquired)
            {
                System.Threading.Interlocked.Decrement(ref m_acquireCount);
            }

            return acquired;
        }
        catch (Exception)
        {
            System.Threading.Interlocked.Decrement(ref m_acquireCount);

            throw;
        }
    }

    private void ThrowIfDisposed()
    {
        if (m_isDisposed)
        {
            throw new ObjectDisposedException(nameof(SemaphoreSlimGuard));
        }
    }
}
