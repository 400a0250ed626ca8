/*
 * Works out a lap distance at each time by matching the outing's current GPS point to the nearest
 * fitting sample of a datum lap's GPS trace. On first use the datum lap's GPS points, with
 * headings, are loaded once for the datum's active data span and kept for every later call. For
 * each time, a forward scan starts at the index given by the index lookup. It keeps samples whose
 * datum region progress lies near the input value and whose offsets from the current point fall
 * within limits. The lowest-scoring candidate's index is registered back with the lookup, and its
 * datum distance in metres plus the inline offset becomes the result.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Calculators;
using GalriRa.AnalysisEngine.MathChannels;
using GalriRa.AnalysisEngine.Providers.Channels.Blocks.Math.GpsMatched;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.AnalysisEngine.Providers.Outing.Datum;
using GalriRa.DataAccess.Data;
using GalriRa.Geo.Geodetics;
using GalriRa.Tags;
using Qualefen.Attributes;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Services;
using Qualefen.Threading;
using System.Collections.Generic;
using GalriRa.AnalysisEngine.Interpolation;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks.Math
{
    /// <summary>
    /// Attempts to match a given GPS point to a matching position in the lap using the distance calculated at each datum point.
    /// </summary>
    public class GpsMatchedChannelBlockDataProvider : SingleInputCodedMathChannelBlockDataProvider, IGpsMatchedChannelBlockDataProvider
    {
        /// <summary>
        /// Weights for CalculatePointScore: each unit of inline offset costs three times as much as
        /// a unit of perpendicular offset.
        /// </summary>
        const double s_inlineDisplacementWeight = 0.6;
        const double s_perpendicularDisplacementWeight = 0.2;
        const double s_distanceDeltaWeight = 0.2;
        /// <summary>
        /// Strict upper limits on the absolute offsets checked by IsPossibleMatch.
        /// </summary>
        const double s_maxAllowedInlineComponent = 40;
        const double s_maxAllowedPerpendicularComponent = 60;
        const double s_maxAllowedDistanceDelta = 200;
        const double s_assumedTrackLength = 1000;

        /// <summary>
        /// Scales the progress difference in the score, so a progress delta of 0.01 adds 2, the
        /// same as an inline offset of about 3.3.
        /// </summary>
        const double s_progressDisplacementWeight = 200;
        /// <summary>
        /// A sample is a candidate only if its progress differs from the input progress by strictly
        /// less than this.
        /// </summary>
        const double s_maxAllowedChangeInProgress = 0.2;

        readonly IDatumChannelDataProvider m_datumRegionProgressDataProvider;
        readonly IDatumChannelDataProvider m_datumDistanceDataProvider;
        readonly IGpsVectorChannelDataProvider m_outingGpsDataProvider;
        readonly IOutingDataProvider m_outingDataProvider;
        readonly IGpsMatchedIndexLookup m_indexLookup;
        readonly IGpsDistanceComponentCalculator m_gpsDistanceComponentCalculator;

        /// <summary>
        /// Datum lap samples as time, point and heading, in datum range order. The value is null
        /// when there is no datum span or range, or no GPS channel for it.
        /// </summary>
        readonly AsyncLazy<IReadOnlyList<(TimeSpan time, IGpsPoint sample, double heading)>> m_datumGpsPoints;

        /// <summary>
        /// Initializes a new instance of the <see cref="GpsMatchedChannelBlockDataProvider"/> class.
        /// </summary>
        /// <remarks>
        /// This constructor is required by Autofac so that it can determine the order of instantiation of dependencies. The use of this
        /// particular constructor is not recommended since it leaves certain dependencies unassigned.
        /// </remarks>
        [Obsolete("This class should be instantiated via AutoFac.")]
        public GpsMatchedChannelBlockDataProvider(IPeriodicMathChannelBlock channelBlock, IPeriodicMathChannelBlock previousChannelBlock,
            ISingleInputCodedMathChannel channel, IInterpolator calibratedValueInterpolator, ICalibrator calibrator,
            ICalibrationRecord calibrationRecord, IMeasurementFactory measurementFactory,
            IUnitsDatabaseService unitsDatabaseService, Func<ISemaphoreSlim> semaphoreFactory,
            [ValidatedNotNull] IReadOnlyDictionary<string, IChannelBlockDataProviderRepository> inputRepositories,
            IMonotonicSampleFinder<double> monotonicSampleFinder, IDatumChannelDataProvider datumDistanceDataProvider,
            IDatumChannelDataProvider datumRegionProgressDataProvider, IGpsVectorChannelDataProvider outingGpsDataProvider,
            IGpsVectorChannelDataProviderRepository gpsDataProviderRepository, IOutingDataProvider outingDataProvider,
            IGpsMatchedIndexLookup indexLookup, IGpsDistanceComponentCalculator gpsDistanceComponentCalculator)
            : base(channelBlock, previousChannelBlock, channel, calibratedValueInterpolator, calibrator, calibrationRecord, measurementFactory,
                unitsDatabaseService, semaphoreFactory, inputRepositories, monotonicSampleFinder, outingDataProvider)
        {
            ThrowHelper.ThrowIfNull(gpsDataProviderRepository, nameof(gpsDataProviderRepository));
            m_datumRegionProgressDataProvider = ThrowHelper.ThrowIfNull(datumRegionProgressDataProvider, nameof(datumRegionProgressDataProvider));
            m_datumDistanceDataProvider = ThrowHelper.ThrowIfNull(datumDistanceDataProvider, nameof(datumDistanceDataProvider));
            m_outingGpsDataProvider = ThrowHelper.ThrowIfNull(outingGpsDataProvider, nameof(outingGpsDataProvider));
            m_outingDataProvider = ThrowHelper.ThrowIfNull(outingDataProvider, nameof(outingDataProvider));
            m_indexLookup = ThrowHelper.ThrowIfNull(indexLookup, nameof(indexLookup));
            m_gpsDistanceComponentCalculator = ThrowHelper.ThrowIfNull(gpsDistanceComponentCalculator, nameof(gpsDistanceComponentCalculator));

            // The loader uses the constructor parameters rather than the fields. It runs on the
            // first await of m_datumGpsPoints, not during construction.
            m_datumGpsPoints = new AsyncLazy<IReadOnlyList<(TimeSpan time, IGpsPoint sample, double heading)>>(async () =>
            {
                // The active span is read when the lazy value is first evaluated, so that span's
                // range decides which points are loaded.
                var datumDataSpan = datumDistanceDataProvider.ActiveDataSpan.Value;
                var datumRegion = datumDataSpan?.Range.Value;
                if (datumRegion is null)
                {
                    return null;
                }

                var (success, lapGpsChannel) =
                    await gpsDataProviderRepository.TryGetAsync(datumDataSpan.OutingDataProvider).ConfigureAwait(false);

                if (lapGpsChannel is null)
                {
                    return null;
                }

                // Only samples inside the datum span's time range are loaded, and they are
                // materialised into a list so later calls can index into it.
                return await lapGpsChannel.GetGpsPointsWithHeadingInRangeAsync(datumRegion).ToListAsync().ConfigureAwait(false);
            });
        }

        /// <inheritdoc />
        protected override async ValueTask<double?> ApplyMathAsync(IMeasurement inputMeasurement, TimeSpan time, CancellationToken cancellationToken)
        {
            ThrowHelper.ThrowIfNull(inputMeasurement, nameof(inputMeasurement));

            // Finds the primary time region (lap) that contains this time; a time outside every
            // region yields null.
            var timeRegion = m_outingDataProvider.PrimaryTimeRegions.Value.GetTimeRegionAt(time);
            if (timeRegion is null)
            {
                return null;
            }

            // A time exactly at the region start gives a distance of 0, with no GPS match
            // attempted.
            if (time == timeRegion.Start)
            {
                // Avoid some pointless calculations at the start of a lap.
                return 0;
            }

            // This stays null unless a candidate is found and its reference distance can be
            // expressed in metres. Null means no value at this time.
            double? calculatedDistance = null;

            var currentGpsPoint = await m_outingGpsDataProvider.GetGpsPointAtAsync(time, cancellationToken).ConfigureAwait(false);

            if (currentGpsPoint is not null)
            {
                var datumGpsPoints = await m_datumGpsPoints.ConfigureAwait(false);
                if (datumGpsPoints is not null && datumGpsPoints.Any())
                {
                    // Get the data providers as channel data providers as they avoid a range check.
                    var datumRegionProgressDataProvider = m_datumRegionProgressDataProvider.ChannelDataProvider;
                    var datumDistanceDataProvider = m_datumDistanceDataProvider.ChannelDataProvider;

                    // Now look for nearby matchingpoints.
                    IList<MatchedMapPoint> filteredPoints = new List<MatchedMapPoint>();

                    // The scan starts here, so datum samples before the returned index are never
                    // considered for this time.
                    var index = m_indexLookup.GetStartIndex(timeRegion, time);

                    if (index >= datumGpsPoints.Count)
                    {
                        throw new InvalidOperationException("Index lookup was out of range.");
                    }

                    for (var i = index; i < datumGpsPoints.Count; i++)
                    {
                        var (sampleTime, datumPoint, datumHeading) = datumGpsPoints[i];
                        var sampleProgress = await datumRegionProgressDataProvider.GetValueAtAsync(sampleTime, cancellationToken).ConfigureAwait(false);
                        var currentProgress = sampleProgress.AsDouble();
                        // The input measurement is the target progress. If either value is NaN,
                        // the delta is NaN and the sample is treated as outside the window.
                        var currentProgressTarget = inputMeasurement.AsDouble();
                        var progressDelta = System.Math.Abs(currentProgress - currentProgressTarget);

                        // Example: with a target of 0.50, a sample at 0.65 gives a delta of 0.15
                        // and is tested. A sample at 0.72 gives 0.22 and is rejected.
                        if (!double.IsNaN(progressDelta) && progressDelta < s_maxAllowedChangeInProgress)
                        {
                            var (inlineComponent, perpendicularComponent) =
                                m_gpsDistanceComponentCalculator.GetComponentsOfDistanceBetween(datumPoint, datumHeading, currentGpsPoint);

                            if (IsPossibleMatch(inlineComponent, perpendicularComponent))
                            {
                                filteredPoints.Add(new MatchedMapPoint(inlineComponent, perpendicularComponent, sampleTime, i, progressDelta));
                            }
                        }
                        else
                        {
                            // Samples outside the window are skipped until a first candidate is
                            // found. After that, the first sample outside the window ends the
                            // scan, so only one contiguous run of candidates is gathered.
                            if (filteredPoints.Any())
                            {
                                break;
                            }
                        }
                    }

                    if (filteredPoints.Any())
                    {
                        // OrderBy is stable, so among equal scores the candidate found first, with
                        // the lowest index, wins.
                        var possibleMatches = filteredPoints.OrderBy(CalculatePointScore);
                        var bestMatch = possibleMatches.First();

                        // Records the matched index for this region and time in the lookup that
                        // supplies start indices to GetStartIndex.
                        m_indexLookup.RegisterNewIndex(timeRegion, time, bestMatch.Index);

                        var referenceDistanceMeasurement
                            = await datumDistanceDataProvider.GetValueAtAsync(bestMatch.Time, cancellationToken).ConfigureAwait(false);
                        var hasReferenceDistance = true;

                        // A reference distance in another unit is converted to metres. If
                        // conversion fails, the result stays null instead of mixing units.
                        if (datumDistanceDataProvider.UnitTag != UnitTags.Metre)
                        {
                            var (converted, convertedReferenceDistance) = UnitsDatabaseService.TryConvert(referenceDistanceMeasurement, datumDistanceDataProvider.UnitTag, UnitTags.Metre);
                            hasReferenceDistance = converted;
                            if (hasReferenceDistance)
                            {
                                referenceDistanceMeasurement = convertedReferenceDistance;
                            }
                        }

                        if (hasReferenceDistance)
                        {
                            // Example: a reference of 1250 at the match plus an inline offset of
                            // 3.5 gives 1253.5. A negative inline offset lowers the result.
                            calculatedDistance = referenceDistanceMeasurement.AsDouble() + bestMatch.InlineComponent;
                        }
                    }
                }
            }

            return calculatedDistance;
        }

        /// <summary>
        /// A candidate datum sample: its offsets from the current point, its time, its position in
        /// the datum list, and its progress difference.
        /// </summary>
        readonly struct MatchedMapPoint
        {
            public MatchedMapPoint(double inlineComponent, double perpendicularComponent, TimeSpan time, int index, double progressDelta)
            {
                InlineComponent = inlineComponent;
                PerpendicularComponent = perpendicularComponent;
                Time = time;
                Index = index;
                ProgressDelta = progressDelta;
            }

            public double InlineComponent { get; }
            public double PerpendicularComponent { get; }
            public TimeSpan Time { get; }
            public int Index { get; }
            public double ProgressDelta { get; }
        }

        /// <summary>
        /// Both absolute offsets must be strictly under their limits. For example, inline -35 with
        /// perpendicular 10 passes, while inline 45 fails whatever the perpendicular value.
        /// </summary>
        static bool IsPossibleMatch(double inlineComponent, double perpendicularComponent)
        {
            var absoluteInlineComponent = System.Math.Abs(inlineComponent);
            var absolutePerpendicularComponent = System.Math.Abs(perpendicularComponent);
            return absoluteInlineComponent < s_maxAllowedInlineComponent && absolutePerpendicularComponent < s_maxAllowedPerpendicularComponent;
        }

        /// <summary>
        /// Lower is better. Example: inline 10, perpendicular -5 and progress delta 0.01 score
        /// 0.6·10 + 0.2·5 + 200·0.01 = 6 + 1 + 2 = 9.
        /// </summary>
        double CalculatePointScore(MatchedMapPoint point) =>
            s_inlineDisplacementWeight * System.Math.Abs(point.InlineComponent) +
            s_perpendicularDisplacementWeight * System.Math.Abs(point.PerpendicularComponent) +
            s_progressDisplacementWeight * point.ProgressDelta;
    }
}
