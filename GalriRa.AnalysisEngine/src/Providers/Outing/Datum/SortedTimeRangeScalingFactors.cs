using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Aliasing;
using GalriRa.AnalysisEngine.Providers.Channels;
using Qualefen;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Threading;
using Qualefen.TimeRegions;

namespace GalriRa.AnalysisEngine.Providers.Outing.Datum
{
    /// <summary>
    /// More wieldy and composable then a <see cref="SortedList{TKey,TValue}"/> for holding datum adjust scalings
    /// </summary>
    public class SortedTimeRangeScalingFactors : DisposableBase, ISortedTimeRangeScalingFactors
    {
        private readonly string m_tag;
        private readonly IOutingDataProvider m_outingDataProvider;
        private readonly ITimeRangeComparer m_timeRangeComparer;
        private readonly ITimeRangeScalingFactorFinder m_timeRangeScalingFactorFinder;
        private readonly IChannelTagAliaser m_channelTagAliaser;
        private readonly ICancellationTokenSourceFactory m_cancellationTokenSourceFactory;
        private readonly ISemaphoreSlim m_semaphore;

        public event EventHandler? Invalidated;

        private ICancellationTokenSource? m_cancellationTokenSource;

        private IOutingDataSpan? m_datumSpan;

        // Cache holding each lap's end minus start channel value
        private IReadOnlyDictionary<ITimeRegion, double>? m_lapEndMinusStartValueCache;

        /// <summary>
        /// Maps each lap to reference/lap; it is replaced whole and never changed in place.
        /// </summary>
        private SortedList<ITimeRange, double> m_timeRangeScalingFactors;

        public SortedTimeRangeScalingFactors(string tag, IOutingDataProvider outingDataProvider, ITimeRangeComparer timeRangeComparer, TimeRangeScalingFactorFinderFactory timeRangeScalingFactorFinderFactory,
            IChannelTagAliaser channelTagAliaser, ICancellationTokenSourceFactory cancellationTokenSourceFactory,
            Func<ISemaphoreSlim> semaphoreFactory,
            double defaultScalingFactor = 1d)
        {
            m_tag = tag.ThrowIfNullOrWhiteSpace(nameof(tag));
            m_outingDataProvider = outingDataProvider.ThrowIfNull(nameof(outingDataProvider));
            m_timeRangeComparer = timeRangeComparer.ThrowIfNull(nameof(timeRangeComparer));
            m_channelTagAliaser = channelTagAliaser.ThrowIfNull(nameof(channelTagAliaser));
            m_cancellationTokenSourceFactory = cancellationTokenSourceFactory.ThrowIfNull(nameof(cancellationTokenSourceFactory));
            m_semaphore = semaphoreFactory.ThrowIfNull(nameof(semaphoreFactory))();

            m_timeRangeScalingFactorFinder = timeRangeScalingFactorFinderFactory
                .ThrowIfNull(nameof(timeRangeScalingFactorFinderFactory))
                .Invoke(defaultScalingFactor);

            // The comparer goes by End, then Start, so only identical ranges count as one key.
            m_timeRangeScalingFactors = new SortedList<ITimeRange, double>(timeRangeComparer);

            m_outingDataProvider.PrimaryTimeRegions.ValueChanged += ReferencePrimaryTimeRegions_ValueChanged;
        }

        protected override void DisposeOnce()
        {
            m_outingDataProvider.PrimaryTimeRegions.ValueChanged -= ReferencePrimaryTimeRegions_ValueChanged;

            // A load still running stops with its owner.
            m_cancellationTokenSource?.Cancel();
        }

        /// <summary>
        /// Recalculate scaling factors
        /// </summary>
        /// <param name="datumSpan">The datum span</param>
        /// <param name="cancellationToken">The cancellation token</param>
        public async Task RepopulateAsync(IOutingDataSpan? datumSpan, CancellationToken cancellationToken = default)
        {
            await RepopulateAsync(datumSpan, false, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Gets the laps scaling factor at the specified time
        /// </summary>
        /// <param name="time">The time</param>
        /// <returns>The laps scaling factor at the specified time</returns>
        public double GetScalingFactor(TimeSpan time)
        {
            // This should not be locked as it is only supposed to be used when holding the semaphore already 
            var timeRangeScalingFactors = m_timeRangeScalingFactors;

            return m_timeRangeScalingFactorFinder.FindScalingFactor(time, timeRangeScalingFactors);
        }

        /// <summary>
        /// The semaphore is entered without a token so the work in progress always finishes its
        /// state update; cancellation applies only to the calculation.
        /// </summary>
        private async ValueTask RepopulateAsync(IOutingDataSpan? datumSpan, bool resetLapEndMinusStartCache, CancellationToken cancellationToken = default)
        {
            // Cancel previously loading and obtain a new cancellation token source for the load
            var cancellationTokenSource = CancelAndReplaceCancellationTokenSource(cancellationToken, ref m_cancellationTokenSource);

            using (await m_semaphore.EnterAsync(CancellationToken.None).ConfigureAwait(false))
            {
                // Clear the lap end minus start cash if we need to.
                // 
                // We only clear this if we have to (i.e. the related time regions have changed) is as 
                // otherwise the spans might not need recalculating
                if (resetLapEndMinusStartCache)
                {
                    m_lapEndMinusStartValueCache = null;
                }

                await RepopulateScalingFactorsAsync(datumSpan, cancellationTokenSource.Token).ConfigureAwait(false);

                m_datumSpan = datumSpan;
            }

            // Raised even when the calculation left no factors, so listeners also pick up a
            // cleared list.
            Invalidated?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Laps are measured against this provider's own outing; only Lap regions whose start and
        /// end values both exist and differ are kept.
        /// </summary>
        private async ValueTask RepopulateEndMinusStartCacheAsync(CancellationToken cancellationToken)
        {
            var lapEndMinusStartValueCache = new Dictionary<ITimeRegion, double>();

            var primaryTimeRegions = m_outingDataProvider.PrimaryTimeRegions.Value;

            // No regions or no channel leaves an empty cache, which later gives an empty factor
            // list.
            if (primaryTimeRegions?.Any() == true)
            {
                var tag = m_channelTagAliaser.GetTagOrAlias(m_tag, m_outingDataProvider.Outing);

                var channelDataProvider = await m_outingDataProvider.LoadChannelAsync(m_tag, tag, cancellationToken).ConfigureAwait(false);

                if (channelDataProvider != null)
                {
                    // Go though the top level lap spans and cache the difference between the value at the lap start and lap end if we can
                    foreach (ITimeRegion primaryTimeRegion in primaryTimeRegions)
                    {
                        cancellationToken.ThrowIfCancellationRequested();

                        if (primaryTimeRegion.Type == TimeRegionType.Lap)
                        {
                            // Now calculate the difference and cache it 
                            var difference = await TryCalculateEndMinusStartAsync(primaryTimeRegion, channelDataProvider, cancellationToken).ConfigureAwait(false);

                            if (difference.HasValue)
                            {
                                lapEndMinusStartValueCache.Add(primaryTimeRegion, difference.Value);
                            }
                        }
                    }
                }
            }

            m_lapEndMinusStartValueCache = lapEndMinusStartValueCache;
        }

        private async ValueTask RepopulateScalingFactorsAsync(IOutingDataSpan? datumSpan, CancellationToken cancellationToken)
        {
            // The cache is reused across datum changes and rebuilt only after it was cleared,
            // because only the reference value depends on the datum.
            var lapEndMinusStartValueCache = m_lapEndMinusStartValueCache;

            if (lapEndMinusStartValueCache == null)
            {
                await RepopulateEndMinusStartCacheAsync(cancellationToken).ConfigureAwait(false);

                lapEndMinusStartValueCache = m_lapEndMinusStartValueCache;
            }

            SortedList<ITimeRange, double>? timeRangeScalingFactors = null;

            // Only run the calculation if we have a datum span and a reference lap span
            if (datumSpan != null && lapEndMinusStartValueCache.Any())
            {
                var referenceRange = datumSpan.Range.Value;

                if (referenceRange != null)
                {
                    // Get the end minus start value for the reference lap span
                    var outingDataProvider = datumSpan.OutingDataProvider;

                    var tag = m_channelTagAliaser.GetTagOrAlias(m_tag, outingDataProvider.Outing);

                    // The reference is read from the datum's outing, which can differ from the
                    // outing being scaled.
                    if (await outingDataProvider.LoadChannelAsync(m_tag, tag, cancellationToken).ConfigureAwait(false) is IChannelDataProvider channelDataProvider)
                    {
                        var referenceValue = await TryCalculateEndMinusStartAsync(referenceRange, channelDataProvider, cancellationToken).ConfigureAwait(false);

                        if (referenceValue.HasValue)
                        {
                            timeRangeScalingFactors = new SortedList<ITimeRange, double>(lapEndMinusStartValueCache.Count, m_timeRangeComparer);

                            // Go though each range we have cached
                            foreach (KeyValuePair<ITimeRegion, double> kvp in lapEndMinusStartValueCache)
                            {
                                cancellationToken.ThrowIfCancellationRequested();

                                var timeRegion = kvp.Key;
                                var lapValue = kvp.Value;

                                // Scaling factor to apply to laps is the scaling factor (the ratio of the laps end minus start to the datums end minus start ) at the laps start
                                var scalingFactor = referenceValue.Value / lapValue;

                                // Add the completed scaling factor keyed by the lap's time region
                                timeRangeScalingFactors.Add(timeRegion, scalingFactor);
                            }
                        }
                    }
                }
            }

            // Falls back to an empty list without the comparer, so ranges only look up through the
            // default finder fallback.
            m_timeRangeScalingFactors = timeRangeScalingFactors ?? new SortedList<ITimeRange, double>();
        }

        /// <summary>
        /// Changed laps make the cached differences stale, so the cache is cleared and rebuilt
        /// against the last datum.
        /// </summary>
        private async void ReferencePrimaryTimeRegions_ValueChanged(object? sender, ValueChangedEventArgs<ITimeRegionCollection> e)
        {
            try
            {
                await RepopulateAsync(m_datumSpan, true, CancellationToken.None).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            { }
            // The scope that served the load was disposed with its owner while the load ran.
            catch (ObjectDisposedException) when (IsDisposed)
            { }
        }

        /// <summary>
        /// Cancels the load before it and links the caller's token to the new source, so either
        /// side can stop this load.
        /// </summary>
        private ICancellationTokenSource CancelAndReplaceCancellationTokenSource(CancellationToken cancellationToken, ref ICancellationTokenSource? cancellationTokenSource)
        {
            if (cancellationTokenSource != null)
            {
                cancellationTokenSource.Cancel();
            }

            var newCancellationTokenSource = m_cancellationTokenSourceFactory.Create();

            cancellationToken.Register(() => newCancellationTokenSource.Cancel());

            cancellationTokenSource = newCancellationTokenSource;

            return cancellationTokenSource;
        }

        /// <summary>
        /// Returns an absolute difference, so channels that count down give positive factors as
        /// well. Zero counts as no value, so it is never used as a divisor.
        /// </summary>
        private static async ValueTask<double?> TryCalculateEndMinusStartAsync(ITimeRange timeRange, IChannelDataProvider channelDataProvider, CancellationToken cancellationToken)
        {
            double? difference = null;

            var startValue = await TryGetValueAsync(timeRange.Start, channelDataProvider, cancellationToken).ConfigureAwait(false);

            if (startValue.HasValue)
            {
                var endValue = await TryGetValueAsync(timeRange.End, channelDataProvider, cancellationToken).ConfigureAwait(false);

                if (endValue.HasValue)
                {
                    // Get the difference between the spans values, and its associated start and end adjusted value
                    var calculatedDifference = System.Math.Abs(endValue.Value - startValue.Value);

                    if (calculatedDifference != 0)
                    {
                        difference = calculatedDifference;
                    }
                }
            }

            return difference;
        }

        private static async ValueTask<double?> TryGetValueAsync(TimeSpan time, IChannelDataProvider channelDataProvider, CancellationToken cancellationToken)
        {
            double? value = null;

            var measurement = await channelDataProvider.GetValueAtAsync(time, cancellationToken).ConfigureAwait(false);

            var doubleValue = measurement.AsDouble();

            // A NaN reading means there is no value at that time.
            if (!double.IsNaN(doubleValue))
            {
                value = doubleValue;
            }

            return value;
        }
    }
}
