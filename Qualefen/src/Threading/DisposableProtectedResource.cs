/*
 * Extends ProtectedResource so that disposal also disposes the wrapped resource, first taking the
 * write lock so that no reader or writer handle is still using it.
 */
using System;
using Qualefen.Extensions;

namespace Qualefen.Threading
{
    public class DisposableProtectedResource<T> : ProtectedResource<T>, IDisposableProtectedResource<T> where T : class, IDisposable
    {
        public DisposableProtectedResource(T resource, ReaderWriterLockSlimFactory lockFactory) : base(resource, lockFactory) { }

        protected override void Dispose(bool disposing)
        {
            if (disposing && !m_isDisposed)
            {
                m_isDisposed = true;
                using IProtectedResourceHandle<T> writer = GetForWriting();
                Resource.Dispose();
            }
            
            base.Dispose(disposing);
        }
        
        private bool m_isDisposed;
    }
}
