/*
 * Cuts an outing of known duration into consecutive regions of a fixed length, with any remainder
 * forming one shorter last region. All regions are typed None and start one tick after the
 * previous end, so none overlap. The finished collection is passed to the injected name provider.
 */
using GalriRa.Geo.Tracks;
using Qualefen.TimeRegions;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.AnalysisEngine.TimeRegions
{
    public class FixedDurationTimeRegionCalculator : ITimeRegionCalculator
    {
        public FixedDurationTimeRegionCalculator(
            TimeSpan regionDuration,
            TimeSpan outingDuration,
            ISequentialTimeRegionNameProvider timeRegionNameProvider,
            TimeRegionFactory timeRegionFactory,
            TimeRegionCollectionFactory timeRegionCollectionFactory)
        {
            // A zero length would make Math.DivRem below divide by zero, and negative lengths are
            // rejected along with it.
            if (regionDuration <= TimeSpan.Zero)
            {
                throw new ArgumentOutOfRangeException(nameof(regionDuration), "Must be greater than zero.");
            }

            m_regionDuration = regionDuration;
            m_outingDuration = outingDuration;

            m_timeRegionNameProvider = timeRegionNameProvider ??
                throw new ArgumentNullException(nameof(timeRegionNameProvider));

            m_timeRegionFactory = timeRegionFactory ??
                throw new ArgumentNullException(nameof(timeRegionFactory));

            m_timeRegionCollectionFactory = timeRegionCollectionFactory ??
                throw new ArgumentNullException(nameof(timeRegionCollectionFactory));
        }

        /// <summary>
        /// Never assigned, so always false; CalculateAsync also ignores trackDefinition.
        /// </summary>
        public bool WillApplyTrackDefinition { get; }

        public Task<ITimeRegionCollection> CalculateAsync(
            ITrackDefinition? trackDefinition = null,
            CancellationToken cancellationToken = default)
        {
            var regions = new List<ITimeRegion>();

            var start = TimeSpan.Zero;

            // For a 25 s outing and 10 s regions, count is 2 and remaining is 5 s. That gives
            // regions from 0 to 10 s, from 10 s plus one tick to 20 s, and from 20 s plus one tick
            // to 25 s. A 20 s outing gives just the first two. An outing shorter than one region
            // gives a single region from 0 to its end, and a zero-length outing gives none.
            var count = Math.DivRem(m_outingDuration.Ticks, m_regionDuration.Ticks, out var remaining);

            for (var i = 0L; i < count; i++)
            {
                // Cancellation is checked once per full region; the remainder and naming steps do
                // not check it.
                cancellationToken.ThrowIfCancellationRequested();

                var end = TimeSpan.FromTicks((i + 1L) * m_regionDuration.Ticks);

                var region = m_timeRegionFactory(start, end, TimeRegionType.None, null);

                regions.Add(region);

                // Add 1 to the start of the next region to stop regions overlapping.
                start = end + s_oneTick;
            }

            if (remaining != 0L)
            {
                // The final partial region is typed None, like the full regions; it
                // starts one tick after the previous end.
                var region = m_timeRegionFactory(start, m_outingDuration, TimeRegionType.None, null);

                regions.Add(region);
            }

            var collection = m_timeRegionCollectionFactory(regions);

            m_timeRegionNameProvider.NameRegions(collection);

            return Task.FromResult(collection);
        }

        private static readonly TimeSpan s_oneTick = TimeSpan.FromTicks(1L);

        private readonly TimeSpan m_regionDuration;
        private readonly TimeSpan m_outingDuration;
        private readonly ITimeRegionNameProvider m_timeRegionNameProvider;
        private readonly TimeRegionFactory m_timeRegionFactory;
        private readonly TimeRegionCollectionFactory m_timeRegionCollectionFactory;
    }
}
