/*
 * Pairs a resource with the releaser returned when a lock was entered; disposing the handle
 * disposes that releaser once, which is what exits the lock.
 */
using System;
using Qualefen.Extensions;

namespace Qualefen.Threading
{
    public class ProtectedResourceHandle<T> : IProtectedResourceHandle<T> where T : class
    {
        public ProtectedResourceHandle(T resource, IReleaser releaser)
        {
            Resource = resource.ThrowIfNull(nameof(resource));
            m_releaser = releaser.ThrowIfNull(nameof(releaser));
        }
        
        protected virtual void Dispose(bool disposing)
        {
            // The flag matters because a releaser may be shared: ReaderWriterLockSlim returns the
            // same reader releaser to every reader, and each dispose of it exits the lock again.
            if (!m_disposed & disposing)
            {
                m_releaser.Dispose();
                m_disposed = true;
            }
        }
        
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private readonly IReleaser m_releaser;
        private bool m_disposed;

        public T Resource { get; }
    }
}
