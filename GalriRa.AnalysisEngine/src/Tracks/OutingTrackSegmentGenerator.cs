using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Extensions;
using GalriRa.AnalysisEngine.Providers.Channels;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.Geo.Geodetics;
using GalriRa.Geo.Tracks;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Services;
using Qualefen.TimeRegions;
using GalriRa.Tags;
using GalriRa.Tags.Schema;

namespace GalriRa.AnalysisEngine.Tracks;

/// <summary>
/// Generates the <see cref="ITrackSegment"/>s that make up the components of a <see cref="ITrackDefinition"/>.
/// </summary>
public class OutingTrackSegmentGenerator : IOutingTrackSegmentGenerator
{
    private readonly TrackSegmentFactory m_trackSegmentFactory;
    private readonly TrackPointFactory m_trackPointFactory;
    private readonly TimeRangeFactory m_timeRangeFactory;
    private readonly Lazy<IGpsVectorChannelDataProviderRepository> m_gpsVectorChannelDataProviderRepository;
    private readonly IUnitsDatabaseService m_unitsDatabaseService;
    private readonly IDistanceCalculator m_distanceCalculator;
    private readonly Lazy<ITrackTailAligner> m_trackTailAligner;
    private readonly UnitTag m_headingSiUnitTag;

    /// <summary>
    ///     Initializes a new instance of the <see cref="OutingTrackSegmentGenerator"/> class.
    /// </summary>
    /// <param name="trackSegmentFactory">A <see cref="ITrackSegment"/> factory.</param>
    /// <param name="trackPointFactory">A <see cref="ITrackPoint"/> factory.</param>
    /// <param name="timeRangeFactory">A <see cref="ITimeRange"/> factory.</param>
    /// <param name="gpsVectorChannelDataProviderRepository">A <see cref="IGpsVectorChannelDataProviderRepository"/>.</param>
    /// <param name="unitsDatabaseService">A <see cref="IUnitsDatabaseService"/>.</param>
    /// <param name="distanceCalculator">A <see cref="IDistanceCalculator"/>.</param>
    /// <param name="trackTailAligner">A <see cref="ITrackTailAligner"/> to align the track's head with its tail.</param>
    public OutingTrackSegmentGenerator(
        TrackSegmentFactory trackSegmentFactory,
        TrackPointFactory trackPointFactory,
        TimeRangeFactory timeRangeFactory,
        Lazy<IGpsVectorChannelDataProviderRepository> gpsVectorChannelDataProviderRepository,
        IUnitsDatabaseService unitsDatabaseService,
        IDistanceCalculator distanceCalculator,
        Lazy<ITrackTailAligner> trackTailAligner)
    {
        m_trackSegmentFactory = trackSegmentFactory.ThrowIfNull();
        m_trackPointFactory = trackPointFactory.ThrowIfNull();
        m_timeRangeFactory = timeRangeFactory.ThrowIfNull();
        m_gpsVectorChannelDataProviderRepository = gpsVectorChannelDataProviderRepository.ThrowIfNull();
        m_unitsDatabaseService = unitsDatabaseService.ThrowIfNull();
        m_distanceCalculator = distanceCalculator.ThrowIfNull();
        m_trackTailAligner = trackTailAligner.ThrowIfNull();
        m_headingSiUnitTag = unitsDatabaseService.GetSiUnit(QuantityTags.Angle);
    }

    /// <inheritdoc />
    public Task<(bool, IReadOnlyList<ITrackSegment>)> TryGenerateTrackSegmentsAsync(IOutingDataProvider outingDataProvider, ITimeRegionCollection secondaryTimeRegions, CancellationToken cancellationToken = default) =>
        TryGenerateTrackSegmentsAsync(outingDataProvider, secondaryTimeRegions, false, cancellationToken);

    /// <inheritdoc />
    public async Task<(bool, IReadOnlyList<ITrackSegment>)> TryGenerateTrackSegmentsAsync(IOutingDataProvider outingDataProvider, ITimeRegionCollection secondaryTimeRegions, bool joinEnds, CancellationToken cancellationToken = default)
    {
        outingDataProvider.ThrowIfNull();
        secondaryTimeRegions.ThrowIfNull();

        var segments = new List<ITrackSegment>();
        var (exists, gpsVectorChannelDataProvider) = await m_gpsVectorChannelDataProviderRepository.Value
            .TryGetAsync(outingDataProvider, cancellationToken)
            .ConfigureAwait(false);
        if (exists)
        {
            // Compared once per call so headings are converted only when the provider's unit
            // differs from the SI angle unit.
            var headingRequiresConversion = gpsVectorChannelDataProvider.HeadingUnitTag != m_headingSiUnitTag;
            // Kept across regions, so distance keeps accumulating from segment to segment instead
            // of restarting at zero in each one.
            ITrackPoint? previousPoint = null;
            var points = new List<ITrackPoint>();

            foreach (var secondaryTimeRegion in secondaryTimeRegions)
            {
                // Regions whose type has no track segment equivalent are skipped entirely and add
                // no points or distance.
                if (secondaryTimeRegion.Type.TryConvertToTrackSegmentType(out TrackSegmentTypeTag segmentType))
                {
                    // We want to drag in the first sample of the next region to make it easy to create a link between the last point of this section with the first point of the next
                    await foreach (var (timestamp, point, heading) in
                                   gpsVectorChannelDataProvider.GetGpsPointsWithHeadingInRangeAsync(BridgeGap(secondaryTimeRegion), cancellationToken).WithCancellation(cancellationToken).ConfigureAwait(false))
                    {
                        var persistedHeading = heading;
                        if (headingRequiresConversion)
                        {
                            persistedHeading = m_unitsDatabaseService.Convert(
                                heading,
                                gpsVectorChannelDataProvider.HeadingUnitTag,
                                m_headingSiUnitTag);
                        }
                        // The satellite count may be null when none is recorded at this timestamp;
                        // the point is still added.
                        var numberOfSatellites = await gpsVectorChannelDataProvider.TryGetSatellitesAtAsync(timestamp, cancellationToken).ConfigureAwait(false);
                        previousPoint = CreateTrackPoint(point, persistedHeading, numberOfSatellites, previousPoint);
                        points.Add(previousPoint);
                    }
                    // The array is a copy, so clearing the shared list afterwards does not empty
                    // the segment just built.
                    var trackSegment = m_trackSegmentFactory(secondaryTimeRegion.DisplayName, segmentType, points.ToArray());
                    points.Clear();
                    
                    segments.Add(trackSegment);
                }
            }

            // Drop any track segment made up of zero points
            if (segments.Count > 0)
            {
                var lastPoints = segments.Last().Points;
                var isEmpty = lastPoints is null || !lastPoints.Any();
                if (isEmpty)
                {
                    segments.RemoveAt(segments.Count - 1);
                }
            }
            // Alignment runs after the empty tail is dropped, so the aligner never sees a trailing
            // segment without points.
            if(joinEnds) segments = new List<ITrackSegment>(m_trackTailAligner.Value.AlignTrackTailWithHead(segments));
        }
        // Success means at least one segment; when no GPS provider exists this is false with an
        // empty list.
        return (segments.Count > 0, segments);
    }

    /// <summary>
    /// One tick is the smallest TimeSpan step, so the widened range picks up only the sample at the
    /// next region's start.
    /// </summary>
    static readonly TimeSpan s_oneTick = TimeSpan.FromTicks(1);
    /// <summary>
    /// Extends the end of the specified time region by one tick to bridge the inherent gap between consecutive time regions.
    /// </summary>
    private ITimeRange BridgeGap(ITimeRegion secondaryTimeRegion) => m_timeRangeFactory(secondaryTimeRegion.Start, secondaryTimeRegion.End + s_oneTick);

    private ITrackPoint CreateTrackPoint(IGpsPoint point, double heading, byte? numberOfSatellites, ITrackPoint? previousPoint)
    {
        // Distance is cumulative along the track: for example, if the previous point sits at 120 m
        // and this one is 5 m further on, it gets 125 m. The first point is 0.
        var distance = previousPoint is null ? 0d : previousPoint.Distance + m_distanceCalculator.CalculateDistance(point, previousPoint.GpsPoint);
        return m_trackPointFactory(point, heading, distance, numberOfSatellites);
    }
}
