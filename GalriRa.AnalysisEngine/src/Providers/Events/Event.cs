/*
 * Wraps a stored event record and pairs it with the tag of the group it belongs to. Source,
 * severity, time, message and both byte payloads are read from the record on every access, not
 * copied when the event is built.
 */
using System;
using System.Collections.Generic;
using GalriRa.DataAccess.Documents;

namespace GalriRa.AnalysisEngine.Providers.Events
{
    public class Event : IEvent
    {
        private readonly IEventRecord m_record;

        public Event(IEventRecord record, string groupTag)
        {
            // Both arguments are rejected when null, so every property can read from the record,
            // and GroupTag can be used, without a null check.
            m_record = record ?? throw new ArgumentNullException(nameof(record));
            GroupTag = groupTag ?? throw new ArgumentNullException(nameof(groupTag));
        }

        public string GroupTag { get; }

        public IEventSource Source => m_record.Source;

        public EventSeverity Severity => m_record.Severity;

        public TimeSpan Time => m_record.Timestamp;

        public string Message => m_record.Message;

        public IReadOnlyList<byte> Information => m_record.Information;

        public IReadOnlyList<byte> Data => m_record.Data;
    }
}
