/*
 * Produces the time regions for an outing whose type is none: a single Lap region covering the
 * whole outing, named by the injected name provider. The type check happens once at construction.
 * CalculateAsync returns an already completed task without reading trackDefinition or the
 * cancellation token.
 */
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.DataAccess.Documents;
using GalriRa.Geo.Tracks;
using Qualefen.TimeRegions;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.AnalysisEngine.TimeRegions
{
    public class DefaultTimeRegionCalculator : IDefaultTimeRegionCalculator
    {
        public DefaultTimeRegionCalculator(
            IOutingDataProvider outingDataProvider,
            IDefaultTimeRegionNameProvider timeRegionNameProvider,
            TimeRegionFactory timeRegionFactory,
            TimeRegionCollectionFactory timeRegionCollectionFactory)
        {
            // Outing is read in this constructor for the type check below, so it has to be set by
            // the time this calculator is built.
            m_outingDataProvider = outingDataProvider ??
                throw new ArgumentNullException(nameof(outingDataProvider));

            // Only outings whose type tag is com.qualefen.outingtype.none are accepted; any other
            // type fails at construction rather than on calculation.
            if (outingDataProvider.Outing.TypeTag != (OutingTypeTag)"com.qualefen.outingtype.none")
            {
                throw new NotSupportedException(
                    "The underlying IOuting's TypeTag must be com.qualefen.outingtype.none.");
            }

            m_timeRegionNameProvider = timeRegionNameProvider ??
                throw new ArgumentNullException(nameof(timeRegionNameProvider));

            m_timeRegionFactory = timeRegionFactory ??
                throw new ArgumentNullException(nameof(timeRegionFactory));

            m_timeRegionCollectionFactory = timeRegionCollectionFactory ??
                throw new ArgumentNullException(nameof(timeRegionCollectionFactory));
        }

        /// <summary>
        /// Never assigned, so always false.
        /// </summary>
        public bool WillApplyTrackDefinition { get; }

        public Task<ITimeRegionCollection> CalculateAsync(
            ITrackDefinition? trackDefinition = null,
            CancellationToken cancellationToken = default)
        {
            var regions = new List<ITimeRegion>();

            // No outing, or a zero or negative duration, yields an empty collection; a 90-minute
            // outing yields one region from 0 to 90 minutes.
            if (m_outingDataProvider.Outing is { } outing &&
                outing.Duration is var duration &&
                duration > TimeSpan.Zero)
            {
                var region = m_timeRegionFactory(TimeSpan.Zero, duration, TimeRegionType.Lap, null);

                regions.Add(region);
            }

            // The collection holds at most one region, which fits DefaultTimeRegionNameProvider's
            // limit of one element.
            var collection = m_timeRegionCollectionFactory(regions);

            m_timeRegionNameProvider.NameRegions(collection);

            return Task.FromResult(collection);
        }

        private readonly IOutingDataProvider m_outingDataProvider;
        private readonly TimeRegionFactory m_timeRegionFactory;
        private readonly TimeRegionCollectionFactory m_timeRegionCollectionFactory;
        private readonly ITimeRegionNameProvider m_timeRegionNameProvider;
    }
}
