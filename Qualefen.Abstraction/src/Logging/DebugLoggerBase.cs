using System;
using System.Collections;
using System.Diagnostics;

#nullable enable

namespace Qualefen.Logging
{
    /// <summary>
    /// Debug logger base.
    /// </summary>
    public abstract class DebugLoggerBase
    {
        /// <summary>
        /// Trace listener name constant.
        /// </summary>
        private const string s_traceListenerName = "DebugLoggerTraceListener";

        /// <summary>
        /// Initializes an instance of the <see cref="DebugLoggerBase"/> class.
        /// </summary>
        protected DebugLoggerBase()
        {
            // Add our trace listener to the debug console.
            AttachTraceListener();
        }



        /// <summary>
        /// Writes a line to all registered trace listeners.
        /// </summary>
        protected static void WriteLine(string message)
        {
            // Trace.Listeners is a shared process-wide collection.
            TraceListenerCollection traceListeners = Trace.Listeners;
            
            // Our trace listener must be thread-safe.
            lock (((ICollection)traceListeners).SyncRoot)
            {
                foreach (TraceListener traceListener in traceListeners)
                {
                    traceListener.WriteLine(message);
                }
            }
        }

        /// <summary>
        /// Attaches the specified trace listener if it is not already attached.
        /// </summary>
        protected static void AttachTraceListener()
        {
            // The name check keeps repeated logger construction from attaching duplicate console
            // listeners; the check and add are not atomic.
            if (Trace.Listeners[s_traceListenerName] == null)
            {
                Trace.Listeners.Add(new TextWriterTraceListener(Console.Out, s_traceListenerName));
            }
        }
    }
}
