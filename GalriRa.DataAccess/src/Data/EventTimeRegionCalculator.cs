/*
 * Pairs each end event with the latest start event before it that has not already been consumed,
 * and yields the start, the end and the time between them. Start events are read once, forward
 * only, through one enumerator shared across all end events.
 */
using Qualefen.Extensions;
using System;
using System.Collections.Generic;

namespace GalriRa.DataAccess.Data
{
    /// <inheritdoc />
    public class EventTimeRegionCalculator : IEventTimeRegionCalculator
    {
        /// <inheritdoc />
        public IEnumerable<(T startEvent, T endEvent, TimeSpan regionTime)> GetRegions<T>(IEnumerable<T> startEvents, IEnumerable<T> endEvents, Func<T, TimeSpan> selector)
        {
            // Because this is an iterator, these checks run on the first enumeration, not when
            // GetRegions is called.
            startEvents.ThrowIfNull(nameof(startEvents));
            endEvents.ThrowIfNull(nameof(endEvents));
            selector.ThrowIfNull(nameof(selector));

            var startEventsEnumerator = startEvents.GetEnumerator();

            if (!startEventsEnumerator.MoveNext())
            {
                yield break;
            }

            foreach (var endEvent in endEvents)
            {
                var end = selector.Invoke(endEvent);
                var isActive = false;
                var activeStartEvent = default(T);

                // Consumes every remaining start earlier than this end and keeps the last one. For
                // example, starts 1,3,7 and ends 5,6,9 yield (3,5,2), nothing for 6, then (7,9,2).
                while (startEventsEnumerator != null && selector.Invoke(startEventsEnumerator.Current) < end)
                {
                    isActive = true;
                    activeStartEvent = startEventsEnumerator.Current;

                    if (!startEventsEnumerator.MoveNext())
                    {
                        startEventsEnumerator = null;
                    }
                }

                if (isActive)
                {
                    yield return (activeStartEvent, endEvent, end - selector(activeStartEvent));
                }
            }
        }
    }
}
