/*
 * Splits a circuit outing into time regions at each point where its GPS trace crosses the track's
 * start/finish gate. Each crossing closes the current region and the next region starts one tick
 * later. The first region is typed out-lap and every later one lap. The regions are returned with
 * the time just after the last crossing used.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Providers.Channels;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.DataAccess.Documents;
using GalriRa.Geo.Geodetics;
using GalriRa.Geo.Tracks;
using GalriRa.Tags;
using GalriRa.Tags.Schema;
using Qualefen.Extensions;
using Qualefen.Logging;
using Qualefen.TimeRegions;

namespace GalriRa.AnalysisEngine.TimeRegions;

/// <summary>
/// Calculates circuit time regions.
/// </summary>
public class CircuitTrackTimeRegionCalculator : TrackTimeRegionCalculatorBase, ICircuitTrackTimeRegionCalculator
{
	/// <summary>
	/// The single outing type tag handed to the base constructor as supported by this calculator.
	/// </summary>
	private static readonly IReadOnlyList<OutingTypeTag> s_supportedOutingTypeTags = new[] { (OutingTypeTag)"com.qualefen.outingtype.circuit" };

    /// <summary>
    /// Initializes a new instance of the <see cref="CircuitTrackTimeRegionCalculator"/> class.
    /// </summary>
    public CircuitTrackTimeRegionCalculator(
        IOutingDataProvider outingDataProvider,
        IGpsVectorChannelDataProvider gpsVectorChannelDataProvider,
        ICircuitLapTimeRegionNameProvider timeRegionNameProvider,
        TimeRegionFactory timeRegionFactory,
        TimeRegionCollectionFactory timeRegionCollectionFactory,
        ILogger logger,
        IntersectionDetectorFactory intersectionDetectorFactory,
        TimestampedGpsPointFactory timestampedGpsPointFactory) :
        base(outingDataProvider, gpsVectorChannelDataProvider, timeRegionNameProvider, timeRegionFactory, timeRegionCollectionFactory, logger, intersectionDetectorFactory, timestampedGpsPointFactory, s_supportedOutingTypeTags )
    {
    }

    /// <inheritdoc />
    protected override async Task<(ICollection<ITimeRegion>, TimeSpan)> CalculateTimeRegionsAsync(ITrackDefinition trackDefinition, CancellationToken cancellationToken = default)
    {
        trackDefinition.ThrowIfNull();
        var timeRegions = new Collection<ITimeRegion>();
        var currentTime = TimeSpan.Zero;
        // Only the first start/finish marker is used; further markers of that type are ignored.
        var startFinishMarker = trackDefinition.Markers.FirstOrDefault(m => m.TrackMarkerTypeTag == TrackMarkerTypeTags.StartFinishLine);

        // Ensure the track definition has a start/finish gate otherwise we're wasting our time in this method.
        if (startFinishMarker is { Left: not null, Right: not null })
        {
            var (isValid, points) = await TryGetTimestampedGpsPoints(cancellationToken).ConfigureAwait(false);
            if (isValid)
            {
                // The first region is the out-lap because it runs from time zero, not from a
                // crossing; every later region is a lap between two crossings.
                var regionType = TimeRegionType.OutLap;

                // The gate is the line between the marker's two end points.
                var gate = (startFinishMarker.Left, startFinishMarker.Right);
                var (foundAnyIntersections, intersections) = IntersectionDetector.DetectIntersections(gate, points);
                if (foundAnyIntersections)
                {
                    foreach (var intersection in intersections)
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                        // A crossing at or before currentTime adds no region, so repeated or
                        // out-of-order timestamps never produce empty or inverted regions.
                        var timestamp = CalculateTimestamp(intersection);
                        if (currentTime < timestamp)
                        {
                            // For crossings at 10 s and 70 s this adds an out-lap 0–10 s, then a
                            // lap from 10 s plus one tick to 70 s.
                            timeRegions.Add(TimeRegionFactory(currentTime, timestamp, regionType));
                            regionType = TimeRegionType.Lap;
                        }
                        // Moving past the crossing by one tick keeps consecutive regions from
                        // sharing a boundary instant; this also runs for skipped crossings.
                        currentTime = timestamp + OneTick;
                    }
                }
            }
        }

        // With no usable gate, no valid GPS points or no crossings, the result is an empty
        // collection and TimeSpan.Zero.
        return (timeRegions, currentTime);
    }
}
