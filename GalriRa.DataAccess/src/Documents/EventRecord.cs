namespace GalriRa.DataAccess.Documents
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class EventRecord : IEventRecord
    {
        public const int DefaultPriority = 0;

        /// <summary>
        /// Shared by both public-facing constructors; only the source is required to be non-null.
        /// </summary>
        private EventRecord(IEventSource source, EventSeverity severity, TimeSpan timestamp, int priority, string message)
        {
            Source = source ?? throw new ArgumentNullException(nameof(source));
            Severity = severity;
            Timestamp = timestamp;
            Priority = priority;
            Message = message;
        }

        /// <summary>
        /// Instantiates a new event record.
        /// </summary>
        /// <param name="source">The source that produced the event.</param>
        /// <param name="severity">The severity of the event.</param>
        /// <param name="timestamp">
        /// A timespan which represents the time at which the event occurred.
        /// The timestamp can be a timespan relative to some absolute time (the epoch).
        /// </param>
        /// <param name="priority">
        /// The priority of the event. This property's meaning, range and semantics are yet to be defined.
        /// This value will always be set to <see cref="DefaultPriority"/> for all <see cref="IEventRecord"/> instances instantiated within this library until
        /// this property's semantics are defined.
        /// </param>
        /// <param name="message">The message explaining the event.</param>
        /// <param name="information">Bytes that can encode additional information about this event.</param>
        /// <param name="data">Bytes that can encode any kind of data.</param>
        public EventRecord(IEventSource source, EventSeverity severity, TimeSpan timestamp, int priority, string message = null, IEnumerable<byte> information = null, IEnumerable<byte> data = null)
            : this(source, severity, timestamp, priority, message)
        {
            // Copies the sequences into new arrays so the record does not change if the caller's
            // collection does; null stays null.
            Information = information?.ToArray();
            Data = data?.ToArray();
        }

        /// <inheritdoc cref="EventRecord(IEventSource, EventSeverity, TimeSpan, int, string, IEnumerable{byte}, IEnumerable{byte})" />
        internal EventRecord(IEventSource source, EventSeverity severity, TimeSpan timestamp, int priority, string message, byte[] information, byte[] data)
            : this(source, severity, timestamp, priority, message)
        {
            Information = information;
            Data = data;
        }

        public IEventSource Source { get; }

        public EventSeverity Severity { get; }

        public TimeSpan Timestamp { get; }

        public int Priority { get; }

        public string Message { get; }

        public IReadOnlyList<byte> Information { get; }

        public IReadOnlyList<byte> Data { get; }
    }
}
