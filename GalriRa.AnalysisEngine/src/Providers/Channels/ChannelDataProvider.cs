/*
 * Exposes one channel's time-stamped samples as a single continuous series by walking an ordered
 * set of per-block providers from a repository, loading each block's samples before reading them.
 * Point lookups (value at a time, time of a value) go to the single block the repository picks,
 * and return a shared null measurement or a null time when no block matches. Ranged reads select
 * the overlapping blocks, then trim their samples to the requested range. A generic strongly typed
 * API is also offered through non-generic interface views that widen each tuple to the base
 * measurement type. Changes in the repository, or in the analysis datum span for datum-dependent
 * math channels, are turned into one Invalidated event, and Dispose removes those subscriptions.
 */
using GalriRa.AnalysisEngine.MathChannels;
using GalriRa.AnalysisEngine.Providers.Channels.Blocks;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.DataAccess.Documents;
using Qualefen;
using Qualefen.Data;
using Qualefen.Extensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.AnalysisEngine.Providers.Channels
{
    public class ChannelDataProvider<TCalibratedValue> : IChannelDataProvider<TCalibratedValue>, IDisposable where TCalibratedValue : struct, IEquatable<TCalibratedValue>
    {
        readonly IChannel m_channel;
        readonly IChannelBlockDataProviderRepository<TCalibratedValue> m_channelBlockDataProviderRepository;
        /// <summary>
        /// Created once in the constructor with a null value and no inference type, and returned by
        /// every lookup that finds no covering block.
        /// </summary>
        readonly IMeasurement<TCalibratedValue> m_nullValue;
        readonly IAnalysisDataProvider m_analysisDataProvider;
        /// <summary>
        /// Set before unsubscribing so that a second Dispose call does nothing.
        /// </summary>
        bool m_isDisposed;

        [Obsolete("This class should be instantiated via AutoFac.")]
        public ChannelDataProvider(string tag, IChannel channel, IChannelBlockDataProviderRepository<TCalibratedValue> repository, IMeasurementFactory measurementFactory, IAnalysisDataProvider analysisDataProvider = default)
        {
            Tag = tag.ThrowIfNullOrWhiteSpace(nameof(tag));
            m_channel = channel.ThrowIfNull(nameof(channel));
            m_channelBlockDataProviderRepository = repository.ThrowIfNull(nameof(repository));
            m_analysisDataProvider = analysisDataProvider;
            m_nullValue = measurementFactory.ThrowIfNull(nameof(measurementFactory)).Create(default(TCalibratedValue?), MeasurementInferenceType.None);
            // Interval and UnitTag are copied once here, while InterpolationMode and AliasedTag
            // read the channel on each access.
            Interval = m_channel.Interval;
            UnitTag = channel.UnitTag;

            // An invalidatable repository is treated as the only change source, so the early
            // return skips the datum-span subscriptions even for datum-dependent math channels.
            if (m_channelBlockDataProviderRepository is IInvalidatable invalidatable)
            {
                invalidatable.Invalidated += m_channelBlockDataProviderRepository_Invalidated;
                return;
            }

            if (m_analysisDataProvider != default)
            {
                // Only math channels marked datum-dependent listen to the datum span, because only
                // their values change when the datum moves.
                if (channel is IMathChannel mathChannel && mathChannel.IsDatumDependent)
                {
                    m_analysisDataProvider.DatumSpan.ValueChanged += DatumSpan_ValueChanged;

                    // The handler for a later span swap moves this range subscription, so the span
                    // current at construction must be subscribed here.
                    if (m_analysisDataProvider.DatumSpan.Value is IOutingDataSpan currentDatumSpan)
                    {
                        currentDatumSpan.Range.ValueChanged += DatumSpan_Range_ValueChanged;
                    }
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Mirrors the constructor's subscriptions, including its early return, so each handler
        /// added there is removed here; a call with disposing false does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && !m_isDisposed)
            {
                m_isDisposed = true;

                if (m_channelBlockDataProviderRepository is IInvalidatable invalidatable)
                {
                    invalidatable.Invalidated -= m_channelBlockDataProviderRepository_Invalidated;
                    return;
                }

                if (m_analysisDataProvider != default)
                {
                    m_analysisDataProvider.DatumSpan.ValueChanged -= DatumSpan_ValueChanged;

                    // Unsubscribes from the span that is current now, which DatumSpan_ValueChanged
                    // keeps subscribed as spans are replaced.
                    if (m_analysisDataProvider.DatumSpan.Value is IOutingDataSpan currentDatumSpan)
                    {
                        currentDatumSpan.Range.ValueChanged -= DatumSpan_Range_ValueChanged;
                    }
                }
            }
        }

        public string Tag { get; }
        public TimeSpan Interval { get; }
        public InterpolationMode InterpolationMode => m_channel.InterpolationMode;

        public GalriRa.Tags.Schema.UnitTag UnitTag { get; }

		/// <summary>
		/// Streams every block in repository order, awaiting each block's sample load before
		/// yielding its samples, so only the block being read needs to be loaded.
		/// </summary>
		public async IAsyncEnumerable<(TimeSpan, IMeasurement<TCalibratedValue>)> GetData([EnumeratorCancellation]CancellationToken cancellationToken = default)
        {
            foreach (var blockProvider in m_channelBlockDataProviderRepository.Providers)
            {
                cancellationToken.ThrowIfCancellationRequested();
                await blockProvider.LoadSamplesAsync(cancellationToken).ConfigureAwait(false);

                foreach (var (time, value) in blockProvider.Data)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    yield return (time, value);
                }
            }
        }

        /// <summary>
        /// Non-generic view of GetData, with each tuple widened to the base measurement type.
        /// </summary>
        IAsyncEnumerable<(TimeSpan, IMeasurement)> IChannelDataProvider.GetData(CancellationToken cancellationToken) => GetData(cancellationToken).Select(measurement => WeakenMeasurement(measurement));

		public IMeasurement NullMeasurement => m_nullValue;

        public event EventHandler? Invalidated;

        public string AliasedTag => m_channel.Tag;

		/// <summary>
		/// The repository chooses the block for the time; the block's own lookup produces the
		/// value, and the shared null measurement is returned when no block covers it.
		/// </summary>
		public async ValueTask<IMeasurement<TCalibratedValue>> GetValueAtAsync(TimeSpan time, CancellationToken cancellationToken = default)
        {
            var result = m_nullValue;

            if (m_channelBlockDataProviderRepository.GetDataProvider(time) is { } dataProvider)
            {
                result = await dataProvider.GetValueAtAsync(time, true, cancellationToken).ConfigureAwait(false);
            }

            return result;
        }

        public async ValueTask<TimeSpan?> GetTimeOfAsync(TCalibratedValue value, CancellationToken cancellationToken = default)
        {
            TimeSpan? time = default;

            // The value search is delegated to a block the repository picks as monotonic for the
            // value, and no block means a null result rather than an exception.
            if (await m_channelBlockDataProviderRepository.GetMonotonicDataProviderAsync(value, cancellationToken).ConfigureAwait(false) is { } dataProvider)
            {
                time = await dataProvider.GetTimeOfAsync(value, cancellationToken).ConfigureAwait(false);
            }

            return time;
        }

        public async ValueTask<TimeSpan?> GetTimeOfAsync(TCalibratedValue value, ITimeRange timeRange, CancellationToken cancellationToken = default)
        {
            timeRange.ThrowIfNull(nameof(timeRange));

            TimeSpan? time = default;

            if (await m_channelBlockDataProviderRepository.GetMonotonicDataProviderAsync(value, timeRange, cancellationToken).ConfigureAwait(false) is { } dataProvider)
            {
                time = await dataProvider.GetTimeOfAsync(value, timeRange, cancellationToken).ConfigureAwait(false);
            }

            return time;
        }

        public async ValueTask<TimeSpan?> GetTimeOfAsync(IMeasurement<TCalibratedValue> measurement, CancellationToken cancellationToken = default)
        {
            measurement.ThrowIfNull(nameof(measurement));

            TimeSpan? time = default;

            // A measurement with no value returns null without querying the repository.
            if (measurement.Value is { } value)
            {
                time = await GetTimeOfAsync(value, cancellationToken).ConfigureAwait(false);
            }

            return time;
        }

        public async ValueTask<TimeSpan?> GetTimeOfAsync(IMeasurement<TCalibratedValue> measurement, ITimeRange timeRange, CancellationToken cancellationToken = default)
        {
            measurement.ThrowIfNull(nameof(measurement));
            timeRange.ThrowIfNull(nameof(timeRange));

            TimeSpan? time = default;

            if (measurement.Value is { } value)
            {
                time = await GetTimeOfAsync(value, timeRange, cancellationToken).ConfigureAwait(false);
            }

            return time;
        }

        async ValueTask<IMeasurement> IInstantaneousChannelDataProvider<IMeasurement>.GetValueAtAsync(TimeSpan time, CancellationToken cancellationToken)
        {
            return await GetValueAtAsync(time, cancellationToken).ConfigureAwait(false);
        }

        async ValueTask<TimeSpan?> ITimeOfChannelDataProvider<IMeasurement>.GetTimeOfAsync(IMeasurement measurement, CancellationToken cancellationToken)
        {
            measurement.ThrowIfNull(nameof(measurement));

            TimeSpan? time = default;

            // Measurements of another value type cannot belong to this channel and give a null
            // time.
            if (measurement is IMeasurement<TCalibratedValue> implicitMeasurement)
            {
                time = await GetTimeOfAsync(implicitMeasurement, cancellationToken).ConfigureAwait(false);
            }

            return time;
        }

        async ValueTask<TimeSpan?> ITimeOfChannelDataProvider<IMeasurement>.GetTimeOfAsync(IMeasurement measurement, ITimeRange timeRange, CancellationToken cancellationToken)
        {
            measurement.ThrowIfNull(nameof(measurement));
            timeRange.ThrowIfNull(nameof(timeRange));

            TimeSpan? time = default;

            if (measurement is IMeasurement<TCalibratedValue> implicitMeasurement)
            {
                time = await GetTimeOfAsync(implicitMeasurement, timeRange, cancellationToken).ConfigureAwait(false);
            }

            return time;
        }

        /// <summary>
        /// Returns only explicit samples: within each overlapping block, samples before the range
        /// are skipped and reading stops at the first sample past it.
        /// </summary>
        public async IAsyncEnumerable<(TimeSpan, IMeasurement<TCalibratedValue>)> GetDataInRangeAsync(ITimeRange range, [EnumeratorCancellation]CancellationToken cancellationToken = default)
        {
            range.ThrowIfNull(nameof(range));

            foreach (var dataProvider in GetProvidersInRange(range))
            {
                cancellationToken.ThrowIfCancellationRequested();
                await dataProvider.LoadSamplesAsync(cancellationToken).ConfigureAwait(false);

                foreach (var measurement in dataProvider.Data.SkipWhile(d => !range.IsWithinRange(d.time)).TakeWhile(d => range.IsWithinRange(d.time)))
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    yield return measurement;
                }
            }
        }

        IAsyncEnumerable<(TimeSpan, IMeasurement)> IChannelDataProvider.GetDataInRangeAsync(ITimeRange range, CancellationToken cancellationToken)
        {
            return GetDataInRangeAsync(range, cancellationToken).Select(measurement => WeakenMeasurement(measurement));
        }

        public async IAsyncEnumerable<(TimeSpan, IMeasurement<TCalibratedValue>)> GetImplicitDataInRangeAsync(ITimeRange range, [EnumeratorCancellation]CancellationToken cancellationToken = default)
        {
            range.ThrowIfNull(nameof(range));

            // All overlapping blocks are loaded up front so the explicit-sample check and the
            // start-value lookup below see loaded data.
            foreach (var dataProvider in GetProvidersInRange(range))
            {
                cancellationToken.ThrowIfCancellationRequested();
                await dataProvider.LoadSamplesAsync(cancellationToken).ConfigureAwait(false);
            }

            var firstRangedProvider = GetProvidersInRange(range).FirstOrDefault();

            // When the first block has no sample exactly at range.Start, a value looked up at the
            // start is yielded first, so the series begins at the range start.
            if (firstRangedProvider is not null && await firstRangedProvider.HasSampleExplicitlyAtTimeAsync(range.Start, cancellationToken).ConfigureAwait(false) is false)
            {
                var firstValue = await GetValueAtAsync(range.Start, cancellationToken).ConfigureAwait(false);
                yield return (range.Start, firstValue);
            }

            TimeSpan? lastTime = default;

            foreach (var dataProvider in GetProvidersInRange(range))
            {
                cancellationToken.ThrowIfCancellationRequested();
                await dataProvider.LoadSamplesAsync(cancellationToken).ConfigureAwait(false);

                foreach (var (time, value) in dataProvider.Data.SkipWhile(d => !range.IsWithinRange(d.time)).TakeWhile(d => range.IsWithinRange(d.time)))
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    lastTime = time;
                    yield return (time, value);
                }
            }

            // A null lastTime makes this lifted comparison false, so when no sample falls in the
            // range no end value is added; otherwise a value at range.End closes the series when
            // the last sample ended earlier.
            if (lastTime < range.End)
            {
                var lastValue = await GetValueAtAsync(range.End, cancellationToken).ConfigureAwait(false);
                yield return (range.End, lastValue);
            }
        }

        IAsyncEnumerable<(TimeSpan, IMeasurement)> IChannelDataProvider.GetImplicitDataInRangeAsync(ITimeRange range, CancellationToken cancellationToken)
        {
            return GetImplicitDataInRangeAsync(range, cancellationToken).Select(measurement => WeakenMeasurement(measurement));
        }

        /// <summary>
        /// Samples at fixed steps from range.Start up to and including range.End; for example,
        /// start 0 s, end 1 s and interval 250 ms give five values at 0, 0.25, 0.5, 0.75 and 1 s.
        /// </summary>
        public async IAsyncEnumerable<(TimeSpan, IMeasurement<TCalibratedValue>)> GetValuesInRangeAsync(ITimeRange range, TimeSpan interval, [EnumeratorCancellation]CancellationToken cancellationToken = default)
        {
            range.ThrowIfNull(nameof(range));

            for (var time = range.Start; time <= range.End; time += interval)
            {
                cancellationToken.ThrowIfCancellationRequested();
                var value = await GetValueAtAsync(time, cancellationToken).ConfigureAwait(false);
                yield return (time, value);
            }
        }

        IAsyncEnumerable<(TimeSpan, IMeasurement)> IRangedChannelDataProvider<IMeasurement>.GetValuesInRangeAsync(ITimeRange range, TimeSpan interval, CancellationToken cancellationToken) => 
            GetValuesInRangeAsync(range, interval, cancellationToken).Select(measurement => WeakenMeasurement(measurement));

        /// <summary>
        /// Widens the tuple's measurement to the base interface so generic streams can serve the
        /// non-generic interfaces.
        /// </summary>
        static (TimeSpan, IMeasurement) WeakenMeasurement((TimeSpan, IMeasurement<TCalibratedValue>) measurement)
        {
            return (measurement.Item1, measurement.Item2);
        }

        /// <summary>
        /// Skips leading blocks that end before the range and stops at the first block that neither
        /// spans the whole range nor has a start or end inside it; for range 10 to 20 and blocks
        /// 0-5, 4-12, 12-25, 25-30, it skips 0-5, takes 4-12 and 12-25, and stops at 25-30.
        /// </summary>
        IEnumerable<IChannelBlockDataProvider<TCalibratedValue>> GetProvidersInRange(ITimeRange range)
        {
            return m_channelBlockDataProviderRepository.Providers
                .SkipWhile(d => d.EndTime < range.Start)
                .TakeWhile(d => ((d.StartTime <= range.Start) && (d.EndTime >= range.End)) || range.IsWithinRange(d.StartTime) || range.IsWithinRange(d.EndTime));
        }

        void m_channelBlockDataProviderRepository_Invalidated(object? sender, EventArgs e)
        {
            Invalidate();
        }

        void DatumSpan_Range_ValueChanged(object? sender, ValueChangedEventArgs<ITimeRange> e)
        {
            Invalidate();
        }

        /// <summary>
        /// Moves the range subscription from the old span to the new one so only the current span's
        /// range changes raise Invalidated, then raises it for the span change itself.
        /// </summary>
        void DatumSpan_ValueChanged(object? sender, ValueChangedEventArgs<IOutingDataSpan?> e)
        {
            if (e.OldValue is IOutingDataSpan oldDatumSpan)
            {
                oldDatumSpan.Range.ValueChanged -= DatumSpan_Range_ValueChanged;
            }

            if (e.NewValue is IOutingDataSpan newDatumSpan)
            {
                newDatumSpan.Range.ValueChanged += DatumSpan_Range_ValueChanged;
            }

            Invalidate();
        }

        void Invalidate()
        {
            Invalidated?.Invoke(this, EventArgs.Empty);
        }
    }
}
