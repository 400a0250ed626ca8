using System;
using System.ComponentModel;
using System.Threading;

#nullable enable

namespace Qualefen
{
    /// <summary>
    /// Base class that implements the <see cref="IDisposable"/> pattern.
    /// </summary>
    public abstract class DisposableBase : IDisposable
    {
        /// <summary>
        /// Stores the disposed value, 0 for not disposed, 1 for disposed.
        /// </summary>
        private volatile int m_isDisposed;

        /// <summary>
        /// Implement this method to release all managed and unmanaged resources.
        /// </summary>
        protected abstract void DisposeOnce();

        /// <inheritdoc/>
        public void Dispose()
        {
            // Dispose(true) runs the one-time teardown; a second call finds the flag already set
            // and does nothing.
            Dispose(true);

            // Teardown already happened, so the finalizer need not run.
            GC.SuppressFinalize(this);
        }

        /// <inheritdoc/>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected virtual void Dispose(bool disposing)
        {
            // The exchange sets the flag exactly once even across threads, so DisposeOnce runs at
            // most once and never from a finalizer path.
            if ((Interlocked.CompareExchange(ref m_isDisposed, 1, 0) == 0) && disposing)
            {
                DisposeOnce();
            }
        }

        /// <summary>
        /// Indicates if this instance is disposed or not.
        /// </summary>
        protected bool IsDisposed => m_isDisposed != 0;
    }
}
