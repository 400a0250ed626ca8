/*
 * Builds a track definition for an outing by chaining lazily resolved collaborators: secondary
 * time regions select the data, segments are generated from them, markers are placed on those
 * segments, then direction and distance figures are computed and everything is passed to a factory
 * delegate. Each stage runs only if the previous one succeeded, and any failure yields an
 * unsuccessful result with a null definition. Before that, an outing with no Outing-type primary
 * region and no type tag is given a default tag, which then decides whether a track type can be
 * derived at all.
 */
using GalriRa.AnalysisEngine.Extensions;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.DataAccess.Documents;
using GalriRa.Geo.Tracks;
using GalriRa.Tags;
using GalriRa.Tags.Schema;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.TimeRegions;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.AnalysisEngine.Tracks
{
    public class OutingTrackDefinitionGenerator : IOutingTrackDefinitionGenerator
    {
        private readonly TrackDefinitionFactory m_trackDefinitionFactory;
        /// <summary>
        /// Held as Lazy so each collaborator is only created once the pipeline reaches it; for an
        /// outing without GPS metrics, none of these four is ever resolved.
        /// </summary>
        private readonly Lazy<IOutingTrackSegmentGenerator> m_outingTrackSegmentGenerator;
        private readonly Lazy<ITrackMarkerGenerator> m_trackMarkerGenerator;
        private readonly Lazy<ITrackDirectionCalculator> m_trackDirectionCalculator;
        private readonly Lazy<ITrackDistanceCalculator> m_trackDistanceCalculator;

        public OutingTrackDefinitionGenerator(
            TrackDefinitionFactory trackDefinitionFactory,
            Lazy<IOutingTrackSegmentGenerator> outingTrackSegmentGenerator,
            Lazy<ITrackMarkerGenerator> trackMarkerGenerator,
            Lazy<ITrackDirectionCalculator> trackDirectionCalculator,
            Lazy<ITrackDistanceCalculator> trackDistanceCalculator)
        {
            // Null checks apply to the factory and the Lazy wrappers only; the wrapped values are
            // not created here.
            m_trackDefinitionFactory = trackDefinitionFactory.ThrowIfNull(nameof(trackDefinitionFactory));
            m_outingTrackSegmentGenerator = outingTrackSegmentGenerator.ThrowIfNull(nameof(outingTrackSegmentGenerator));
            m_trackMarkerGenerator = trackMarkerGenerator.ThrowIfNull(nameof(trackMarkerGenerator));
            m_trackDirectionCalculator = trackDirectionCalculator.ThrowIfNull(nameof(trackDirectionCalculator));
            m_trackDistanceCalculator = trackDistanceCalculator.ThrowIfNull(nameof(trackDistanceCalculator));
        }

        /// <summary>
        /// Returns (true, definition) only when every stage succeeds and the factory returns
        /// non-null; otherwise (false, null). Cancellation is only passed to the two awaited calls.
        /// </summary>
        public async Task<(bool isSuccess, ITrackDefinition? definition)> TryGenerateAsync(
            IOutingDataProvider outingDataProvider,
            ITimeRange timeRange,
            CancellationToken cancellationToken = default)
        {
            outingDataProvider.ThrowIfNull(nameof(outingDataProvider));
            timeRange.ThrowIfNull(nameof(timeRange));

            ITrackDefinition? definition = default;

            var outing = outingDataProvider.Outing;
            var primaryTimeRegions = outingDataProvider.OutingPrimaryTimeRegions;

            // The comparison with false makes a null region list skip this branch: null gives
            // null, which is not false. Only a non-null list with no Outing region, on an outing
            // whose tag is None, gets a tag here.
            if (primaryTimeRegions?.Any(r => r.Type == TimeRegionType.Outing) == false &&
                outingDataProvider.Outing.TypeTag == Tags.OutingTypeTags.None)
            {
                // Mutates the outing itself, so the new tag persists after this call and is what
                // the track type conversion below reads.
                outingDataProvider.Outing.UpdateTypeTag(GetPointToPointTypeTag(outingDataProvider));
            }

            // Both conditions are required: a tag with no track type, or an outing without GPS
            // metrics, ends with no definition.
            if (outing.TypeTag.TryConvertToTrackType(out var trackType) &&
                outing.HasGpsMetrics())
            {
                var secondaryTimeRegions = await outingDataProvider.GetSecondaryTimeRegionsAsync(timeRange, cancellationToken).ConfigureAwait(false);

                // A null or empty region list ends with no definition.
                if (secondaryTimeRegions?.Any() == true)
                {
                    // The circuit flag is true only for the Circuit track type; every other type
                    // is generated as non-circuit.
                    var haveSegments = await m_outingTrackSegmentGenerator.Value
                                                                          .TryGenerateTrackSegmentsAsync(
                                                                                    outingDataProvider,
                                                                                    secondaryTimeRegions,
                                                                                    trackType == TrackTypeTags.Circuit,
                                                                                    cancellationToken)
                                                                          .ConfigureAwait(false);
                    if (haveSegments.Generated)
                    {
                        var haveMarkers = m_trackMarkerGenerator.Value.TryGenerate(haveSegments.TrackSegments,
                                                                                   trackType);

                        if (haveMarkers.successful)
                        {
                            // Direction is computed from all GPS points flattened in segment
                            // order, then point order within each segment.
                            var direction = m_trackDirectionCalculator.Value.Calculate(
                                                                            haveSegments.TrackSegments
                                                                                .SelectMany(s => s.Points.Select(p => p.GpsPoint))
                                                                                .ToList());

                            // The factory receives the segments returned by the distance
                            // calculator, not those from the segment generator.
                            var (defaultDistance, minDistancePoint, maxDistancePoint, centerPoint, trackSegments) = m_trackDistanceCalculator.Value.CalculateDistanceMinMaxAndCenterPoints(haveSegments.TrackSegments);

                            definition = m_trackDefinitionFactory(trackType,
                                                                  direction,
                                                                  defaultDistance,
                                                                  minDistancePoint,
                                                                  maxDistancePoint,
                                                                  centerPoint,
                                                                  haveMarkers.markers,
                                                                  trackSegments);
                        }
                    }
                }
            }

            return (definition is not null, definition);
        }

        /// <summary>
        /// Virtual so subclasses can choose the tag; the default ignores the provider and always
        /// returns Autocross.
        /// </summary>
        protected virtual OutingTypeTag GetPointToPointTypeTag(IOutingDataProvider outingDataProvider) => Tags.OutingTypeTags.Autocross;
    }
}
