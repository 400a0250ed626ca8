/*
 * Wraps a framework ManualResetEvent created unsignaled, adding waits that also end when a
 * cancellation token fires.
 */
using System;
using System.Threading;

namespace Qualefen.Threading
{
    public class ManualResetEvent : IManualResetEvent
    {
        [Obsolete("This class should be instantiated via AutoFac.")]
        public ManualResetEvent() => m_systemManualResetEvent = new(false);

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        
        protected virtual void Dispose(bool disposing)
        {
            if (!m_disposed & disposing)
            {
                m_disposed = true;
                m_systemManualResetEvent.Dispose();
            }
        }

        public void Set()
            => m_systemManualResetEvent.Set();

        public bool WaitOne()
            => m_systemManualResetEvent.WaitOne();

        public bool WaitOne(CancellationToken cancellationToken)
        {
            // WaitAny returns once either handle is signaled. If the token fired, the next line
            // throws even when the event was set too, so a true result means the event was set.
            WaitHandle.WaitAny(new WaitHandle[] { m_systemManualResetEvent, cancellationToken.WaitHandle });
            cancellationToken.ThrowIfCancellationRequested();
            return true;
        }

        public bool WaitOne(TimeSpan timeout)
            => m_systemManualResetEvent.WaitOne(timeout);

        public bool WaitOne(TimeSpan timeout, CancellationToken cancellationToken)
        {
            int index = WaitHandle.WaitAny(new WaitHandle[] { m_systemManualResetEvent, cancellationToken.WaitHandle }, timeout);
            cancellationToken.ThrowIfCancellationRequested();
            // WaitAny returns WaitHandle.WaitTimeout when neither handle was signaled in time,
            // which gives false; cancellation is checked first and throws instead.
            return index != WaitHandle.WaitTimeout;
        }

        private bool m_disposed;
        private readonly System.Threading.ManualResetEvent m_systemManualResetEvent;
    }
}
