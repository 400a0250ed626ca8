using System;
using System.Collections.Generic;

namespace GalriRa.DataAccess.Documents
{
    /// <summary>
    /// Defines a recorded event.
    /// </summary>
    public interface IEventRecord
    {
        /// <summary>
        /// Gets the source.
        /// </summary>
        IEventSource Source { get; }

        /// <summary>
        /// Gets the severity.
        /// </summary>
        EventSeverity Severity { get; }

        /// <summary>
        /// Gets the <see cref="TimeSpan"/> at which the event occurred.
        /// </summary>
        TimeSpan Timestamp { get; }

        /// <summary>
        /// Gets the priority.
        /// </summary>
        int Priority { get; }

        /// <summary>
        /// Gets the message.
        /// </summary>
        string Message { get; }

        /// <summary>
        /// Gets the information bytes.
        /// </summary>
        IReadOnlyList<byte> Information { get; }

        /// <summary>
        /// Gets the data bytes.
        /// </summary>
        IReadOnlyList<byte> Data { get; }
    }
}
