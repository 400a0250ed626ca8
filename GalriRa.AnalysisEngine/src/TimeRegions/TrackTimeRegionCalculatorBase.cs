/*
 * Serves as a base for calculators that split an outing into time regions by a track definition,
 * using GPS crossings. The constructor requires the outing's center point and a GPS provider with
 * all components, and builds the intersection detector around that center point. CalculateAsync
 * has the subclass detect regions, pads the rest of the outing with a trailing OutLap region,
 * wraps the list in a collection and names it. Subclasses can load timestamped GPS points and
 * interpolate a crossing's time with the protected helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Providers.Channels;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.DataAccess.Documents;
using GalriRa.Geo.Geodetics;
using GalriRa.Geo.Tracks;
using Qualefen.Extensions;
using Qualefen.Logging;
using Qualefen.TimeRegions;

namespace GalriRa.AnalysisEngine.TimeRegions
{
  public abstract class TrackTimeRegionCalculatorBase : TimeRegionCalculatorBase
  {
    readonly IGpsVectorChannelDataProvider m_gpsVectorChannelDataProvider;
    readonly TimestampedGpsPointFactory m_timestampedGpsPointFactory;

    protected TrackTimeRegionCalculatorBase(
      IOutingDataProvider outingDataProvider,
      IGpsVectorChannelDataProvider gpsVectorChannelDataProvider,
      ITimeRegionNameProvider timeRegionNameProvider,
      TimeRegionFactory timeRegionFactory,
      TimeRegionCollectionFactory timeRegionCollectionFactory,
      ILogger logger,
      IntersectionDetectorFactory intersectionDetectorFactory,
      TimestampedGpsPointFactory timestampedGpsPointFactory,
      IReadOnlyList<OutingTypeTag> outingTypeTags)
      : base(
        outingDataProvider,
        timeRegionNameProvider,
        timeRegionFactory,
        timeRegionCollectionFactory,
        logger,
        willApplyTrackDefinition: true,
        outingTypeTags)
    {
      ThrowHelper.ThrowIfNull(intersectionDetectorFactory, nameof(intersectionDetectorFactory));

      // The center point is the origin of the intersection detector, so an outing without one is
      // rejected.
      IGpsPoint centerPoint = outingDataProvider.Outing.CenterPoint;
      if (centerPoint is null)
      {
        throw new ArgumentException(
          message: "The underlying IOuting's CenterPoint must not be null.",
          paramName: nameof(outingDataProvider));
      }

      m_gpsVectorChannelDataProvider = ThrowHelper.ThrowIfNull(gpsVectorChannelDataProvider, nameof(gpsVectorChannelDataProvider));

      m_timestampedGpsPointFactory = ThrowHelper.ThrowIfNull(timestampedGpsPointFactory, nameof(timestampedGpsPointFactory));

      // Runs after the null check above, so HasComponents is never read on a null provider.
      if (!gpsVectorChannelDataProvider.HasComponents)
      {
        throw new ArgumentException(message: "Must be initialized and contain all GPS components.", paramName: nameof(gpsVectorChannelDataProvider));
      }

      IntersectionDetector = intersectionDetectorFactory(originGpsPoint: centerPoint);
    }

    protected IIntersectionDetector IntersectionDetector { get; }

    public override async Task<ITimeRegionCollection> CalculateAsync(
      ITrackDefinition trackDefinition,
      CancellationToken cancellationToken = default)
    {
      ThrowHelper.ThrowIfNull(trackDefinition, nameof(trackDefinition));

      // The subclass returns a mutable collection so the trailing region can be appended, plus the
      // end time of its last detected region.
      var (timeRegions, lastTimeRegionEnd) = await CalculateTimeRegionsAsync(trackDefinition, cancellationToken)
        .ConfigureAwait(continueOnCapturedContext: false);

      // Any time after the last detected region becomes one in-lap (an OutLap-typed region at the
      // end). For example, a last end of 95 s in a 120 s outing adds 95–120 s. Nothing is added
      // when the end already equals or passes the duration.
      if (lastTimeRegionEnd < OutingDataProvider.Duration)
      {
        timeRegions.Add(
          TimeRegionFactory(
            start: lastTimeRegionEnd,
            end: OutingDataProvider.Duration,
            type: TimeRegionType.OutLap,
            displayName: default));
      }

      // Naming happens after the trailing region is added, so that region is named too.
      var collection = TimeRegionCollectionFactory(list: timeRegions);
      TimeRegionNameProvider.NameRegions(collection);

      return collection;
    }

    /// <summary>
    /// Subclasses detect the track-based regions. LastRegionEnd marks where the trailing OutLap
    /// region starts.
    /// </summary>
    protected abstract Task<(ICollection<ITimeRegion> TimeRegions, TimeSpan LastRegionEnd)> CalculateTimeRegionsAsync(
      ITrackDefinition trackDefinition,
      CancellationToken cancellationToken = default);

    /// <summary>
    /// Returns (false, null) only when the provider gives no point stream. Otherwise the whole
    /// stream is read into a list, and an empty list still counts as success.
    /// </summary>
    protected async Task<(bool Success, IReadOnlyList<ITimestampedGpsPoint>? Points)> TryGetTimestampedGpsPoints(
      CancellationToken cancellationToken = default)
    {
      IReadOnlyList<ITimestampedGpsPoint>? points = default;

      var channelPoints = m_gpsVectorChannelDataProvider.GetOutingGpsPointsAsync(cancellationToken: cancellationToken);

      if (channelPoints is not null)
      {
        var pointList = await channelPoints
          .Select(selector: (tuple) => m_timestampedGpsPointFactory(point: tuple.GpsPoint, timestamp: tuple.Time))
          .ToListAsync(cancellationToken: cancellationToken)
          .ConfigureAwait(continueOnCapturedContext: false);

        points = pointList;
      }

      return (Success: points is not null, Points: points);
    }

    /// <summary>
    /// Interpolates linearly between the two timestamps. With a previous point at 10 s, a next
    /// point at 11 s and a fraction of 0.25, the 10,000,000-tick delta gives 2,500,000 ticks, so
    /// the result is 10.25 s.
    /// </summary>
    protected static TimeSpan CalculateTimestamp(IIntersection intersection)
    {
      ThrowHelper.ThrowIfNull(intersection, nameof(intersection));

      var previousPoint = intersection.PreviousPoint as ITimestampedGpsPoint;
      if (previousPoint is null)
      {
        throw new ArgumentException(
          message: $"{nameof(intersection.PreviousPoint)} must be an {nameof(ITimestampedGpsPoint)}.",
          paramName: nameof(intersection));
      }

      var nextPoint = intersection.NextPoint as ITimestampedGpsPoint;
      if (nextPoint is null)
      {
        throw new ArgumentException(
          message: $"{nameof(intersection.NextPoint)} must be an {nameof(ITimestampedGpsPoint)}.",
          paramName: nameof(intersection));
      }

      var prevStamp = previousPoint.Timestamp;
      var delta = nextPoint.Timestamp - previousPoint.Timestamp;
      var fraction = intersection.FractionBetweenPreviousAndNext;
      double fractionDelta = delta.Ticks * fraction;
      // The cast to long drops any fractional tick.
      var offset = TimeSpan.FromTicks(value: (long)fractionDelta);
      var stamp = prevStamp + offset;

      return stamp;
    }
  }
}
