using Qualefen.TimeRegions;
using GalriRa.AnalysisEngine.Providers.Events;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.Geo.Tracks;
using Qualefen.Extensions;
using Qualefen.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.AnalysisEngine.TimeRegions
{
    /// <summary>
    /// Calculates the <see cref="ITimeRegion"/> objects based on events
    /// in the outing.
    /// </summary>
    public class LapEventTimeRegionCalculator : TimeRegionCalculatorBase, ILapEventTimeRegionCalculator
    {
        private readonly string m_lapStartTag;
        private readonly string m_lapEndTag;

        /// <summary>
        /// Initializes a new instance of the <see cref="LapEventTimeRegionCalculator"/> type.
        /// </summary>
        /// <param name="outingDataProvider">The <see cref="IOutingDataProvider"/> containing outing-related data.</param>
        /// <param name="pointToPointTimeRegionNameProviderFactory">The factory producing <see cref="IPointToPointLapTimeRegionNameProvider"/> instances to use for naming
        /// point-to-point time regions.</param>
        /// <param name="circuitTimeRegionNameProviderFactory">The factory producing <see cref="ICircuitLapTimeRegionNameProvider"/> instances to use for naming
        /// circuit time regions.</param>
        /// <param name="timeRegionFactory">The factory producing <see cref="ITimeRegion"/> instances.</param>
        /// <param name="timeRegionCollectionFactory">The factory producing <see cref="ITimeRegionCollection"/> instances.</param>
        /// <param name="logger">The <see cref="ILogger"/> to log to.</param>
        /// <param name="lapStartTag">A tag that identifies the lap's start.</param>
        /// <param name="lapEndTag">A tag that identifies the lap's end.</param>
        /// <remarks>
        /// By default, <paramref name="lapStartTag"/> will use the value found at <see cref="Qualefen.DataAccess.EventTags.LapStart"/>,
        /// and <paramref name="lapEndTag"/> will use the value found at <see cref="Qualefen.DataAccess.EventTags.LapEnd"/>.
        /// </remarks>
        public LapEventTimeRegionCalculator(IOutingDataProvider outingDataProvider, Func<IPointToPointLapTimeRegionNameProvider> pointToPointTimeRegionNameProviderFactory, Func<ICircuitLapTimeRegionNameProvider> circuitTimeRegionNameProviderFactory, TimeRegionFactory timeRegionFactory, TimeRegionCollectionFactory timeRegionCollectionFactory, ILogger logger, string lapStartTag = "com.qualefen.event.lap.start", string lapEndTag = "com.qualefen.event.lap.end")
            : base(outingDataProvider, CreateTimeRegionNameProvider(outingDataProvider, pointToPointTimeRegionNameProviderFactory, circuitTimeRegionNameProviderFactory), timeRegionFactory, timeRegionCollectionFactory, logger, willApplyTrackDefinition: false)
        {
            m_lapStartTag = lapStartTag.ThrowIfNullOrWhiteSpace(nameof(lapStartTag));
            m_lapEndTag = lapEndTag.ThrowIfNullOrWhiteSpace(nameof(lapEndTag));
        }

        /// <inheritdoc/>
        public override async Task<ITimeRegionCollection> CalculateAsync(ITrackDefinition? trackDefinition = null, CancellationToken cancellationToken = default)
        {
            // Regions are collected in time order and stay non-overlapping, because each new
            // region starts where the previous one ended.
            List<ITimeRegion> timeRegions = new();
            IEventsProvider? startEventsProvider = await OutingDataProvider.LoadEventGroupAsync(m_lapStartTag, cancellationToken).ConfigureAwait(false);
            IEventsProvider? endEventsProvider = await OutingDataProvider.LoadEventGroupAsync(m_lapEndTag, cancellationToken).ConfigureAwait(false);

            ITimeRegionCollection retVal;
            if (startEventsProvider == null || endEventsProvider == null)
            {
                // Without both start and end events there is nothing to pair, so the whole outing
                // becomes a single out-lap from zero to its duration.
                timeRegions.Add(TimeRegionFactory(TimeSpan.Zero, OutingDataProvider.Duration, TimeRegionType.OutLap));
            }
            else               
            {
                List<TimeSpan> startTimes = await GetEventTimesAsync(startEventsProvider, cancellationToken).ConfigureAwait(false);
                List<TimeSpan> endTimes = await GetEventTimesAsync(endEventsProvider, cancellationToken).ConfigureAwait(false);

                // NOTE: Process regions with a "sliding window" over both collections (see also TimeRegionConversion.JoinTimeRegionCollections).
                // Should all timepoints align perfectly, the processing below reduces to a simple loop that zips start and end values
                // together into ITimeRegion objects.
                // The contract of TimeRegion (see remarks about lack of overlaps) helps to limit the scenarios; we could
                // at least assert that the processing is indeed that simple. In a real-world scenario, starts may occur
                // without ends or ends may occur that had no starts. This algorithm deals with these cases.
                TimeSpan end = OutingDataProvider.Duration + OneTick;
                // The sentinel end is pushed past any event that lies beyond the outing duration,
                // so the final out-lap still covers the last event.
                ExtendEnd(ref end, startTimes); // Handle time range following the last start tag until end of outing
                ExtendEnd(ref end, endTimes);   // Handle time range following the last end tag until end of outing
                // MaxValue is never less than or equal to a real start, so once the real ends run
                // out the loop stops closing laps and the cursor never runs past the list.
                endTimes.Add(TimeSpan.MaxValue); // Append a TimeSpan.MaxValue such that the following loop can rely on the enumerator being valid
                using var endCursor = endTimes.GetEnumerator();
                // With the sentinel appended the list is never empty, so this first MoveNext
                // always succeeds.
                endCursor.MoveNext();
                TimeSpan currentEnd = endCursor.Current;
                // Anything before the first event is still covered, because the time from zero up
                // to the first start or end becomes a region of its own.
                var currentStart = TimeSpan.Zero; // Implicit start to prevent missing tags at outing start
                // Adding the sentinel end as the last start makes the loop close whatever remains,
                // up to the end of the outing.
                startTimes.Add(end);
                foreach (var start in startTimes)
                {
                    // An end at or before the next start closes a lap running from currentStart to
                    // that end. Only one end is used for each start, so extra ends before the same
                    // start are folded into the following out-lap.
                    if (currentEnd <= start)
                    {
                        TryAddTimeRegion(timeRegions, currentStart, currentEnd, TimeRegionType.Lap);
                        currentStart = currentEnd;
                        endCursor.MoveNext();
                        currentEnd = endCursor.Current;
                        while (currentEnd <= start)
                        {
                            endCursor.MoveNext();
                            currentEnd = endCursor.Current;
                        }
                    }
                    // The gap from the current position to this start is an out-lap. With starts
                    // at 10 and 20 and one end at 15, the regions are out-lap 0–10, lap 10–15,
                    // out-lap 15–20, and then out-lap 20 to the end.
                    TryAddTimeRegion(timeRegions, currentStart, start, TimeRegionType.OutLap);
                    currentStart = start;
                }
            }

            // Regions are named only after the whole collection is built, because names depend on
            // each region's position and count.
            retVal = TimeRegionCollectionFactory(timeRegions);
            TimeRegionNameProvider.NameRegions(retVal);
            return retVal;
        }

        /// <summary>
        /// Static so it can run inside the base constructor call, before any instance field exists.
        /// Circuit outings get circuit naming and every other type gets point-to-point naming.
        /// </summary>
        private static ITimeRegionNameProvider CreateTimeRegionNameProvider(IOutingDataProvider outingDataProvider, Func<IPointToPointLapTimeRegionNameProvider> pointToPointTimeRegionNameProviderFactory, Func<ICircuitLapTimeRegionNameProvider> circuitTimeRegionNameProviderFactory)
        {
            var outingTypeTag = outingDataProvider.ThrowIfNull(nameof(outingDataProvider)).Outing.TypeTag;
            if (outingTypeTag == Tags.OutingTypeTags.Circuit)
            {
                return circuitTimeRegionNameProviderFactory.ThrowIfNull(nameof(circuitTimeRegionNameProviderFactory)).Invoke();
            }

            return pointToPointTimeRegionNameProviderFactory.ThrowIfNull(nameof(pointToPointTimeRegionNameProviderFactory)).Invoke();
        }

        /// <summary>
        /// Event times below zero are dropped, so regions never begin before the outing starts.
        /// </summary>
        private static ValueTask<List<TimeSpan>> GetEventTimesAsync(IEventsProvider events, CancellationToken cancellationToken) 
            => events.GetEventsAsync(cancellationToken).Select(evt => evt.Time).Where(t => t >= TimeSpan.Zero).ToListAsync(cancellationToken: cancellationToken);

        /// <summary>
        /// Looks only at the last element, so the times must be in ascending order for this to find
        /// the maximum.
        /// </summary>
        private static void ExtendEnd(ref TimeSpan end, List<TimeSpan> times)
        {
            var count = times.Count;
            if (count > 0)
            {
                var current = times[count - 1];
                if (current > end)
                {
                    end = current;
                }
            }
        }
        
        /// <summary>
        /// Regions are inclusive. The end is moved back one tick so that the next region, which
        /// starts at this end value, does not overlap. A zero-length span is skipped.
        /// </summary>
        private void TryAddTimeRegion(List<ITimeRegion> timeRegions, TimeSpan start, TimeSpan end, TimeRegionType type)
        {
            if (start != end)
            {
                timeRegions.Add(TimeRegionFactory(start, end - OneTick, type));
            }
        }
    }
}
