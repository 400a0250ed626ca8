/*
 * Wraps the framework ReaderWriterLockSlim so that entering a lock returns an IDisposable releaser
 * that exits it. The two releasers are built once from the factory around ReaderRelease and
 * WriterRelease, and the same instance is returned for every entry of its kind. Each acquire must
 * therefore be matched by exactly one dispose of the returned releaser.
 */
using System;
using System.Threading;
using Qualefen.Extensions;

namespace Qualefen.Threading
{
    public class ReaderWriterLockSlim : IReaderWriterLockSlim
    {
        public ReaderWriterLockSlim(IReleaserFactory releaserFactory, bool recursive = false)
        {
            releaserFactory.ThrowIfNull(nameof(releaserFactory));
            // Without recursion, the framework lock throws LockRecursionException when a thread
            // tries to enter a lock it already holds.
            m_slimLock = new(recursive ? LockRecursionPolicy.SupportsRecursion : LockRecursionPolicy.NoRecursion);
            m_readerReleaser = releaserFactory.Create(ReaderRelease);
            m_writerReleaser = releaserFactory.Create(WriterRelease);
        }

        public IReleaser EnterRead()
        {
            m_slimLock.EnterReadLock();
            return m_readerReleaser;
        }

        public IReleaser EnterWrite()
        {
            m_slimLock.EnterWriteLock();
            return m_writerReleaser;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && !m_disposed)
            {
                m_disposed = true;
                try
                {
                    // The framework lock throws SynchronizationLockException when it is disposed
                    // while still held; that case is ignored here.
                    m_slimLock.Dispose();
                }
                catch (SynchronizationLockException)
                {
                    // we don't care in this situation! 
                }
            }
        }
        
        private void ReaderRelease()
            => m_slimLock.ExitReadLock();

        private void WriterRelease()
            => m_slimLock.ExitWriteLock();

        private readonly IReleaser m_readerReleaser;
        private readonly IReleaser m_writerReleaser;
        private readonly System.Threading.ReaderWriterLockSlim m_slimLock;
        private volatile bool m_disposed;
    }
}
