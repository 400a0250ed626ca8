/*
 * Holds a tagged, named group of event records in timestamp order. The constructor copies the
 * records into its own list and throws ArgumentException if they are out of order. Add appends a
 * record and re-sorts only when the new record breaks the order. Events exposes that same list
 * read-only, so callers see later additions.
 */
namespace GalriRa.DataAccess.Documents
{
    using System;
    using System.Collections.Generic;
    using Qualefen.Extensions;

    public class EventGroup : IEventGroup
    {
        public const int UnknownId = 0;

        private readonly List<IEventRecord> m_eventRecords;
        /// <summary>
        /// Orders records by Timestamp alone, and is used both for the order check and for the
        /// re-sort.
        /// </summary>
        private static readonly Comparison<IEventRecord> s_comparison = (x, y) => x.Timestamp.CompareTo(y.Timestamp);

        public EventGroup(string tag, int id, string name, IEnumerable<IEventRecord> events)
        {
            events.ThrowIfNull(nameof(events));

            Tag = tag.ThrowIfNullOrWhiteSpace(nameof(tag));
            Id = id;
            Name = name;
            m_eventRecords = new(events);

            if(!Events.Ordered(s_comparison))
            {
                throw new ArgumentException($"{nameof(events)} must be in order.");
            }
        }

        public string Tag { get; }

        public int Id { get; }

        public string Name { get; }

        public IReadOnlyList<IEventRecord> Events => m_eventRecords;

        /// <summary>
        /// Adds an event to this event group.
        /// If adding the record alters the sort order then internal records are sorted.
        /// </summary>
        /// <param name="eventRecord">The record to receive.</param>
        public void Add(IEventRecord eventRecord)
        {
            eventRecord.ThrowIfNull(nameof(eventRecord));

            m_eventRecords.Add(eventRecord);

            // Example: with records at 1 s and 3 s, adding 2 s gives 1, 3, 2, which fails the
            // check and is sorted to 1, 2, 3; adding 4 s needs no sort.
            if(!Events.Ordered(s_comparison))
            {
                m_eventRecords.Sort(s_comparison);
            }
        }
    }
}
