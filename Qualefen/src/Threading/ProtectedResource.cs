/*
 * Guards a single object with a reader-writer lock and gives out access only through handles.
 * GetForReading and GetForWriting enter the lock and wrap the resource together with the lock's
 * releaser, and disposing a handle exits the lock again.
 */
using System;
using Qualefen.Extensions;

namespace Qualefen.Threading
{
    public class ProtectedResource<T> : IProtectedResource<T> where T : class
    {
        public ProtectedResource(T resource, ReaderWriterLockSlimFactory lockFactory)
        {
            Resource = resource.ThrowIfNull(nameof(resource));
            m_lock = lockFactory.ThrowIfNull(nameof(lockFactory))(true);
        }
        
        protected virtual void Dispose(bool disposing)
        {
            if (!m_disposed & disposing)
            {
                m_lock.Dispose();
                m_disposed = true;
            }
        }
        
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Blocks until the read lock is held; the lock stays held until the returned handle is
        /// disposed.
        /// </summary>
        public IProtectedResourceHandle<T> GetForReading()
            => new ProtectedResourceHandle<T>(Resource, m_lock.EnterRead());

        public IProtectedResourceHandle<T> GetForWriting()
            => new ProtectedResourceHandle<T>(Resource, m_lock.EnterWrite());

        /// <summary>
        /// Protected so that subclasses can reach the object without a handle, as
        /// DisposableProtectedResource does while it holds the write handle.
        /// </summary>
        protected T Resource { get; }

        private readonly IReaderWriterLockSlim m_lock;
        private bool m_disposed;
    }
}
