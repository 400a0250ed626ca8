/*
 * Answers time-based queries over a list of events that each subclass supplies through
 * GetEventsInternalAsync. Every query gets that list again and searches it by binary search on
 * event time, so the list must already be sorted by time. Range queries return the events from the
 * range start through the range end, including the end. The implicit variant also includes the
 * last events before the start. Nearest-event queries return an event at the given time, or the
 * closest one forwards or backwards, limited to an optional range, or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Qualefen;
using Qualefen.Data;
using Qualefen.Extensions;

namespace GalriRa.AnalysisEngine.Providers.Events
{
    public abstract class EventsProviderBase : IEventsProvider, IInvalidatable
    {
        /// <summary>
        /// Compares an event's time with a bare TimeSpan, so the list can be searched by time
        /// without building a probe event.
        /// </summary>
        private static readonly HeterogeneousComparison<IEvent, TimeSpan> s_comparison =
            (evt, time) => evt.Time.CompareTo(time);

        /// <inheritdoc />
        public abstract event EventHandler Invalidated;

        /// <inheritdoc />
        public abstract string Name { get; }

        /// <summary>
        /// Must return the events sorted by ascending Time, because every binary search in this
        /// class relies on that order.
        /// </summary>
        protected abstract ValueTask<IReadOnlyList<IEvent>> GetEventsInternalAsync(CancellationToken cancellationToken);

        /// <inheritdoc />
        public IAsyncEnumerable<IEvent> GetEventsAsync(ITimeRange range, CancellationToken cancellationToken = default)
        {
            return GetEventsAsync(range, false, cancellationToken);
        }

        /// <inheritdoc />
        public IAsyncEnumerable<IEvent> GetEventsAsync(CancellationToken cancellationToken = default)
        {
            ValueTask<IReadOnlyList<IEvent>> eventsTask = GetEventsInternalAsync(cancellationToken);
            // An already finished task is enumerated straight from its result, which avoids
            // starting the async iterator. A pending task is awaited inside the iterator, which
            // checks cancellation before each item.
            if (!eventsTask.IsCompleted)
                return GetEventsAsync(eventsTask, cancellationToken);
            return eventsTask.Result.ToAsyncEnumerable();
        }

        /// <inheritdoc />
        public IAsyncEnumerable<IEvent> GetImplicitEventsAsync(ITimeRange range, CancellationToken cancellationToken = default)
        {
            return GetEventsAsync(range, true, cancellationToken);
        }

        private async IAsyncEnumerable<IEvent> GetEventsAsync(ITimeRange range, bool includePreceding,
                                                              [EnumeratorCancellation]
                                                              CancellationToken cancellationToken)
        {
            if (range == null) throw new ArgumentNullException(nameof(range));

            IReadOnlyList<IEvent> events = await GetEventsInternalAsync(cancellationToken).ConfigureAwait(false);
            // A negative result is the bitwise complement of the insertion index, meaning no event
            // falls exactly on range.Start.
            int rangeStartIndex = events.BinarySearchFirst(range.Start, s_comparison);
            if (rangeStartIndex < 0)
            {
                rangeStartIndex = ~rangeStartIndex;
                // The implicit query moves back to the last event before the start, then to the
                // first event sharing its time. For times 1,3,3,5,8 and range [4,8], the insertion
                // index 3 becomes 2, then 1, so the query yields 3,3,5,8 instead of 5,8.
                if (includePreceding && rangeStartIndex > 0)
                {
                    rangeStartIndex--;
                    BacktrackToFirst(events, events[rangeStartIndex].Time, ref rangeStartIndex);
                }
            }

            // Searching for End plus one tick places the end index after any events stamped
            // exactly at End, so the end is inclusive. The search starts at rangeStartIndex, so it
            // covers only the rest of the list. If End is TimeSpan.MaxValue, the addition throws
            // OverflowException.
            int rangeEndIndex = events.BinarySearchFirst(rangeStartIndex, events.Count - rangeStartIndex,
                                                         range.End + s_oneTick, s_comparison);
            if (rangeEndIndex < 0)
                rangeEndIndex = ~rangeEndIndex;

            for (int i = rangeStartIndex; i < rangeEndIndex; i++)
            {
                yield return events[i];
            }
        }

        /// <summary>
        /// Moves index down to the first of a run of consecutive events that share the given time.
        /// </summary>
        private static void BacktrackToFirst(IReadOnlyList<IEvent> events, TimeSpan time, ref int index)
        {
            while (index > 0 && events[index - 1].Time == time)
                index--;
        }

        private static async IAsyncEnumerable<IEvent> GetEventsAsync(ValueTask<IReadOnlyList<IEvent>> eventsTask,
                                                                     [EnumeratorCancellation]
                                                                     CancellationToken cancellationToken)
        {
            IReadOnlyList<IEvent> events = await eventsTask.ConfigureAwait(false);
            foreach (IEvent evt in events)
            {
                cancellationToken.ThrowIfCancellationRequested();
                yield return evt;
            }
        }

        /// <summary>
        /// This is the smallest step a TimeSpan can represent. It turns the inclusive range end
        /// into an exclusive search key.
        /// </summary>
        private static readonly TimeSpan s_oneTick = TimeSpan.FromTicks(1);

        /// <inheritdoc />
        /// <exception cref="ArgumentNullException"><paramref name="range" /> is <see langword="null" />.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="time" /> is not within <paramref name="range" />.</exception>
        public ValueTask<IEvent> GetNearestEventAsync(TimeSpan time, bool forwards, ITimeRange range,
                                                      CancellationToken cancellationToken = default)
        {
            if (range == null) throw new ArgumentNullException(nameof(range));
            // The time to search from must lie inside the range; otherwise an exception is thrown
            // before any events are loaded.
            if (!range.IsWithinRange(time))
                throw new ArgumentOutOfRangeException(nameof(time), "time must be within range.");
            return GetNearestEventAsync(time, forwards, range.Start, range.End, cancellationToken);
        }

        public ValueTask<IEvent> GetNearestEventAsync(TimeSpan time, bool forwards,
                                                      CancellationToken cancellationToken = default)
        {
            // The widest possible bounds, so no candidate is ever rejected for falling outside a
            // range.
            return GetNearestEventAsync(time, forwards, TimeSpan.MinValue, TimeSpan.MaxValue, cancellationToken);
        }

        /// <inheritdoc cref="GetNearestEventAsync(TimeSpan, bool,System.Threading.CancellationToken)" />
        private async ValueTask<IEvent> GetNearestEventAsync(TimeSpan time, bool forwards, TimeSpan rangeStart,
                                                             TimeSpan rangeEnd,
                                                             CancellationToken cancellationToken = default)
        {
            IReadOnlyList<IEvent> events = await GetEventsInternalAsync(cancellationToken).ConfigureAwait(false);

            IEvent @event;
            int index = events.BinarySearchFirst(time, s_comparison);
            // An exact hit is returned whatever the direction and bounds.
            if (index >= 0)
            {
                @event = events[index];
            }
            else
            {
                index = ~index;
                if (forwards)
                {
                    // When index equals Count, every event is earlier than time, so nothing lies
                    // forwards.
                    if (index == events.Count)
                    {
                        @event = null;
                    }
                    else
                    {
                        @event = events[index];
                        // The candidate is the first event after time. It is dropped if it lies
                        // past the range end.
                        if (@event.Time > rangeEnd)
                            @event = null;
                    }
                }
                else if (index == 0)
                {
                    @event = null;
                }
                else
                {
                    // The candidate is the last event before time. If the time of that event is
                    // tied with others, the first event with that time is returned. For times
                    // 1,3,3,5 and time 4, index 3 drops to 2 and then backtracks to 1.
                    index--;
                    @event = events[index];
                    if (@event.Time < rangeStart)
                    {
                        @event = null;
                    }
                    else
                    {
                        BacktrackToFirst(events, @event.Time, ref index);
                        @event = events[index];
                    }
                }
            }

            return @event;
        }
    }
}
