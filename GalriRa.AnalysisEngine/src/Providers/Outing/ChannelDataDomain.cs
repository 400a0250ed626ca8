/*
 * Maps timestamps in an outing span to values of one channel, so that channel's values act as a
 * domain, and maps those values back to timestamps. Over the parent's time range it loads the
 * channel's samples into two sorted tables, one keyed by value and one keyed by timestamp. It
 * checks that the values keep rising, with a small tolerance, and marks the domain valid or
 * invalid. Cursor, Range and SubRange follow the parent's time-based cursor, range and sub range
 * through event handlers. Reads hold the reader lock and reloads hold the writer lock, and a
 * reload swaps in fully built tables only at its end.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Interpolation;
using GalriRa.AnalysisEngine.Providers.Channels;
using GalriRa.Tags.Schema;
using Qualefen;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Logging;
using Qualefen.Services;
using Qualefen.Threading;

namespace GalriRa.AnalysisEngine.Providers.Outing
{
    /// <summary>
    /// A double-valued domain whose lookups are answered from tables loaded by LoadRangeAsync, and
    /// which stays subscribed to the parent and the provider from construction until disposal.
    /// </summary>
    public class ChannelDataDomain : DataDomain<double, IRange>, IChannelDataDomain
    {
        /// <summary>
        /// Set only on a disposing call, so a later Dispose call does not unsubscribe the handlers
        /// a second time.
        /// </summary>
        private bool m_isDisposed;

        private readonly IOutingDataSpan m_parent;

        private readonly IChannelDataProvider m_channelDataProvider;
        private readonly IInterpolator m_interpolator;

        private readonly IChannelDomainValueFinder m_channelDomainValueFinder;

        private readonly IReaderWriterLock m_readerWriterLock;
        private readonly RangeFactory m_rangeFactory;

        private readonly IUnitsDatabaseService m_unitsDatabaseService;

        private readonly Lazy<ILogger> m_logger;

        /// <summary>
        /// Fixed at construction: true when the provider's unit tag differs from the configured
        /// domain unit, which makes every Convert call go through the units service.
        /// </summary>
        private readonly bool m_requiresConversion;

        /// <summary>
        /// Both tables hold the same accepted samples from the last load, and LoadRangeAsync
        /// replaces them as whole objects rather than editing them in place.
        /// </summary>
        private SortedList<double, TimeSpan> m_valueToTimestamps = new SortedList<double, TimeSpan>();
        private SortedList<TimeSpan, double> m_timestampToValues = new SortedList<TimeSpan, double>();

        /// <summary>
        /// Compared with != on an interface type, which is reference equality, so a new range
        /// object with the same bounds still causes a reload.
        /// </summary>
        private ITimeRange? m_loadedTimeRange;

        private readonly INotifiableValue<DataDomainValidityState> m_validityState;

        /// <summary>
        /// NaN bounds mark Range and SubRange whenever the domain is invalid or a sub range cannot
        /// be resolved.
        /// </summary>
        private static readonly IRange s_invalidRange = new Qualefen.Data.Range(double.NaN, double.NaN);

        /// <summary>
        /// A fall is tolerated only if all three limits hold: a drop of at most 10, at most 2 falls
        /// in a row, and at most 4 falls in the whole load.
        /// </summary>
        private const double s_monotonicGraceDelta = 10.0;
        private const int s_monotonicGraceConsecutiveValues = 2;
        private const int s_monotonicGraceTotalValues = 4;

        /// <summary>
        /// Handlers are attached at the end of the constructor, so parent or provider events can
        /// arrive before InitializeAsync has run.
        /// </summary>
        public ChannelDataDomain(IOutingDataSpan parent,
                                 IChannelDataProvider channelDataProvider,
                                 IInterpolator timestampInterpolator,
                                 IChannelDomainValueFinder channelDomainValueFinder,
                                 INotifiableValueFactory notifiableValueFactory,
                                 RangeFactory rangeFactory,
                                 Func<IReaderWriterLock> readerWriterLockFactory,
                                 IChannelDataDomainConfiguration channelDataDomainConfiguration,
                                 string tag,
                                 IUnitsDatabaseService unitsDatabaseService,
                                 Lazy<ILogger> logger)
            : base(channelDataDomainConfiguration, notifiableValueFactory)
        {
            if (readerWriterLockFactory == null)
            {
                throw new ArgumentNullException(nameof(readerWriterLockFactory));
            }

            m_parent = parent ?? throw new ArgumentNullException(nameof(parent));
            m_channelDataProvider = channelDataProvider ?? throw new ArgumentNullException(nameof(channelDataProvider));
            m_interpolator = timestampInterpolator ?? throw new ArgumentNullException(nameof(timestampInterpolator));
            m_channelDomainValueFinder = channelDomainValueFinder ?? throw new ArgumentNullException(nameof(channelDomainValueFinder));
            m_rangeFactory = rangeFactory ?? throw new ArgumentNullException(nameof(rangeFactory));
            m_unitsDatabaseService = unitsDatabaseService ?? throw new ArgumentNullException(nameof(unitsDatabaseService));
            m_logger = logger ?? throw new ArgumentNullException(nameof(logger));

            m_readerWriterLock = readerWriterLockFactory.Invoke();

            // Tag is the channel identity written into the monotonicity log events.
            Tag = tag.ThrowIfNullOrWhiteSpace(nameof(tag));

            m_validityState = notifiableValueFactory.Create(DataDomainValidityState.Unknown);

            m_requiresConversion = m_channelDataProvider.UnitTag != channelDataDomainConfiguration.UnitTag;

            m_parent.CursorChanged += m_parent_CursorChanged;
            m_parent.Range.ValueChanged += m_parent_Range_ValueChanged;
            m_parent.SubRange.ValueChanged += m_parent_SubRange_ValueChanged;

            m_channelDataProvider.Invalidated += m_channelDataProvider_Invalidated;
        }

        /// <summary>
        /// Releases nothing but the four event subscriptions, and does so only on a disposing call.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!m_isDisposed)
            {
                if (disposing)
                {
                    m_isDisposed = true;

                    m_parent.CursorChanged -= m_parent_CursorChanged;
                    m_parent.Range.ValueChanged -= m_parent_Range_ValueChanged;
                    m_parent.SubRange.ValueChanged -= m_parent_SubRange_ValueChanged;

                    m_channelDataProvider.Invalidated -= m_channelDataProvider_Invalidated;
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public string Tag { get; }

        public IReadOnlyNotifiableValue<DataDomainValidityState> ValidityState => m_validityState;

        /// <summary>
        /// Loads the parent range under the writer lock and then sets Cursor, Range and SubRange.
        /// The internal cursor lookup is used because it takes no lock of its own while the writer
        /// lock is held. When the load fails validation, all three are set to NaN values.
        /// </summary>
        public async Task InitializeAsync(CancellationToken cancellationToken = default)
        {
            using (await m_readerWriterLock.WriterLockAsync().ConfigureAwait(false))
            {
                await LoadRangeAsync(m_parent.Range.Value, dataInvalidated: false, cancellationToken).ConfigureAwait(false);

                if (IsValid)
                {
                    Cursor.Value = await InternalGetDomainValueAtAsync(m_parent.Cursor, cancellationToken).ConfigureAwait(false);
                    Range.Value = CreateRange();
                    SubRange.Value = CreateSubRange(m_parent.SubRange.Value);
                }
                else
                {
                    Cursor.Value = double.NaN;
                    Range.Value = s_invalidRange;
                    SubRange.Value = s_invalidRange;
                }
            }
        }

        protected void UpdateValidityState(DataDomainValidityState state)
        {
            m_validityState.Value = state;
        }

        /// <summary>
        /// Takes the reader lock so the lookup cannot overlap a reload, and returns NaN when the
        /// domain is invalid or no measurement exists at the timestamp.
        /// </summary>
        public override async Task<double> GetDomainValueAtAsync(TimeSpan timestamp, CancellationToken cancellationToken = default)
        {
            double result = double.NaN;

            using (await m_readerWriterLock.ReaderLockAsync().ConfigureAwait(false))
            {
                result = await InternalGetDomainValueAtAsync(timestamp, cancellationToken).ConfigureAwait(false);
            }

            return result;
        }

        /// <summary>
        /// Streams the provider's samples for the range, converting each value unless it is NaN.
        /// Nothing is yielded when the domain is invalid. The reader lock is held for the whole
        /// enumeration, so a reload waits until the consumer finishes or disposes the enumerator.
        /// </summary>
        public override async IAsyncEnumerable<(TimeSpan, double)> GetDomainValuesForAsync(ITimeRange timeRange, [EnumeratorCancellation] CancellationToken cancellationToken = default)
        {
            if (timeRange == null)
            {
                throw new ArgumentNullException(nameof(timeRange));
            }

            using (await m_readerWriterLock.ReaderLockAsync().ConfigureAwait(false))
            {
                if (IsValid)
                {
                    await foreach ((TimeSpan valueTimestamp, IMeasurement? measurement) in m_channelDataProvider.GetImplicitDataInRangeAsync(timeRange, cancellationToken)
                                                                                                               .WithCancellation(cancellationToken)
                                                                                                               .ConfigureAwait(false))
                    {
                        double domainValue = measurement.AsDouble();

                        if (IsRelevantDomainValue(domainValue))
                        {
                            domainValue = Convert(domainValue);
                        }

                        yield return (valueTimestamp, domainValue);
                    }
                }
            }
        }

        /// <summary>
        /// TimeSpan.MinValue is the not-found marker. A NaN value returns false without taking the
        /// lock. An exact table hit returns its stored timestamp, and any other value is
        /// interpolated between the bracketing entries that the finder returns.
        /// </summary>
        public override async Task<(bool hasTimestamp, TimeSpan timestamp)> TryGetTimestampForAsync(double domainValue, CancellationToken cancellationToken = default)
        {
            TimeSpan timeStamp = TimeSpan.MinValue;

            if (IsRelevantDomainValue(domainValue))
            {
                using (await m_readerWriterLock.ReaderLockAsync().ConfigureAwait(false))
                {
                    if (IsValid)
                    {
                        if (!m_valueToTimestamps.TryGetValue(domainValue, out TimeSpan outTimestamp))
                        {
                            // Fewer than two entries cannot bracket a value, so the lookup fails.
                            if (m_valueToTimestamps.Count > 1)
                            {
                                (double previousValue, TimeSpan previousTimestamp, double nextValue, TimeSpan nextTimestamp)? bounds = m_channelDomainValueFinder.BinarySearchForPreviousAndNext(domainValue, m_valueToTimestamps);

                                if (bounds != null)
                                {
                                    timeStamp = m_interpolator.Interpolate(bounds.Value.previousTimestamp,
                                                                           bounds.Value.nextTimestamp,
                                                                           bounds.Value.previousValue,
                                                                           bounds.Value.nextValue,
                                                                           domainValue);
                                }
                            }
                        }
                        else
                        {
                            timeStamp = outTimestamp;
                        }
                    }
                }
            }

            return (timeStamp != TimeSpan.MinValue, timeStamp);
        }

        /// <summary>
        /// The range check runs outside the lock, and a reload here refreshes only Range, leaving
        /// Cursor and SubRange as they were.
        /// </summary>
        public async ValueTask EnsureLoadedAsync(CancellationToken cancellationToken)
        {
            ITimeRange timeRange = m_parent.Range.Value;

            if (m_loadedTimeRange != timeRange)
            {
                await ReinitializeAsync(timeRange, dataInvalidated: false, cancellationToken).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Reloads and updates only Range, under the writer lock.
        /// </summary>
        private async Task ReinitializeAsync(ITimeRange timeRange, bool dataInvalidated, CancellationToken cancellationToken = default)
        {
            using (await m_readerWriterLock.WriterLockAsync().ConfigureAwait(false))
            {
                await LoadRangeAsync(timeRange, dataInvalidated, cancellationToken).ConfigureAwait(false);

                if (IsValid)
                {
                    Range.Value = CreateRange();
                }
                else
                {
                    Range.Value = s_invalidRange;
                }
            }
        }

        /// <summary>
        /// Goes through the public lookup, which takes the reader lock, so a cursor move waits for
        /// any reload in progress.
        /// </summary>
        private async void m_parent_CursorChanged(object sender, TimeSpan e)
        {
            Cursor.Value = await GetDomainValueAtAsync(e).ConfigureAwait(false);
        }

        private async void m_parent_Range_ValueChanged(object sender, ValueChangedEventArgs<ITimeRange> e)
        {
            await ReinitializeAsync(e.NewValue, dataInvalidated: false).ConfigureAwait(false);
        }

        /// <summary>
        /// The sub range is rebuilt from the current tables. When the domain is invalid it becomes
        /// the NaN range.
        /// </summary>
        private async void m_parent_SubRange_ValueChanged(object sender, ValueChangedEventArgs<ITimeRange> e)
        {
            using (await m_readerWriterLock.WriterLockAsync().ConfigureAwait(false))
            {
                if (IsValid)
                {
                    SubRange.Value = CreateSubRange(e.NewValue);
                }
                else
                {
                    SubRange.Value = s_invalidRange;
                }
            }
        }

        /// <summary>
        /// The forced reload makes m_loadedTimeRange equal the parent range. The following
        /// InitializeAsync then skips loading, as long as the parent range has not changed in
        /// between, and only refreshes Cursor, Range and SubRange.
        /// </summary>
        private async void m_channelDataProvider_Invalidated(object sender, EventArgs e)
        {
            await ReinitializeAsync(m_parent.Range.Value, dataInvalidated: true).ConfigureAwait(false);
            await InitializeAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Callers must already hold a lock. A missing measurement yields NaN, and a NaN
        /// measurement is returned without conversion.
        /// </summary>
        private async ValueTask<double> InternalGetDomainValueAtAsync(TimeSpan timestamp, CancellationToken cancellationToken = default)
        {
            double result = double.NaN;

            if (IsValid)
            {
                IMeasurement? measurement = await m_channelDataProvider.GetValueAtAsync(timestamp, cancellationToken).ConfigureAwait(false);

                if (measurement != null)
                {
                    result = measurement.AsDouble();

                    if (IsRelevantDomainValue(result))
                    {
                        result = Convert(result);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Skips work when the same range object is already loaded, unless the data was
        /// invalidated. Validity reads Unknown while the new tables are built. A null or
        /// zero-length range gives an invalid domain with empty tables.
        /// </summary>
        private async Task LoadRangeAsync(ITimeRange timeRange, bool dataInvalidated, CancellationToken cancellationToken)
        {
            if (dataInvalidated || m_loadedTimeRange != timeRange)
            {
                UpdateValidityState(DataDomainValidityState.Unknown);

                bool isValidTagDataInRange = false;

                SortedList<double, TimeSpan> valueTotimestamps = new SortedList<double, TimeSpan>();
                SortedList<TimeSpan, double> timestampToValues = new SortedList<TimeSpan, double>();

                if (IsValidTimeRange(timeRange))
                {
                    IAsyncEnumerable<(TimeSpan, IMeasurement measurement)> data = m_channelDataProvider.GetImplicitDataInRangeAsync(timeRange, cancellationToken);

                    bool isMonotonicallyIncreasing = true;

                    double? previousValue = null;

                    int monotonicFailedValues = 0;
                    int monotonicFailedConsecutiveValues = 0;
                    int monontonicMaxFailedConsecutiveValues = 0;
                    double monotonicFailedDelta = double.NaN;

                    await foreach ((TimeSpan valueTime, IMeasurement measurement) in data.WithCancellation(cancellationToken).ConfigureAwait(false))
                    {
                        // NaN samples are dropped before any monotonicity check and never change
                        // previousValue.
                        double value = measurement.AsDouble();

                        if (IsRelevantDomainValue(value))
                        {
                            value = Convert(value);

                            if (previousValue.HasValue)
                            {
                                if (value == previousValue.Value)
                                {
                                    continue; //  We can skip pass these as we only care if the data is continually increasing or decreasing.
                                }

                                if (value < previousValue.Value)
                                {
                                    monotonicFailedValues++;
                                    monotonicFailedConsecutiveValues++;
                                    monontonicMaxFailedConsecutiveValues = System.Math.Max(monontonicMaxFailedConsecutiveValues, monotonicFailedConsecutiveValues);

                                    //  Do we meet criteria to ignore this failure?
                                    double delta = previousValue.Value - value;

                                    // A tolerated fall is neither stored nor used as
                                    // previousValue, so later samples are compared with the last
                                    // accepted value. For 100, 95, 97, 103: 95 is a drop of 5
                                    // (total 1, in a row 1), 97 is a drop of 3 from 100 (total 2,
                                    // in a row 2), then 103 is stored and the run resets. A drop
                                    // of 15, or a third fall in a row, fails.
                                    if (delta <= s_monotonicGraceDelta && monotonicFailedValues <= s_monotonicGraceTotalValues && monotonicFailedConsecutiveValues <= s_monotonicGraceConsecutiveValues)
                                    {
                                        continue;
                                    }

                                    monotonicFailedDelta = delta;

                                    isMonotonicallyIncreasing = false;
                                    // Stops reading at the first fall outside the tolerance. The
                                    // partly built tables are cleared further down.
                                    break;
                                }
                            }

                            valueTotimestamps[value] = valueTime; //  We use the indexer here because if the value exists we simply want to replace the current one, if not we add it.
                            timestampToValues[valueTime] = value;

                            previousValue = value;

                            // The consecutive-fall run resets only when a sample is accepted.
                            // Equal values are skipped before this point and never reset it.
                            monotonicFailedConsecutiveValues = 0;
                        }
                    }

                    // Logs a hard failure with the breaking delta and counters, or a pass with
                    // tolerated falls, and logs nothing for a clean pass.
                    if (!isMonotonicallyIncreasing)
                    {
                        m_logger.Value.LogEvent("Monotonicity check failed irrecoverably",
                                                new Dictionary<string, string>
                                                {
                                                    { "Value delta", monotonicFailedDelta.ToString(CultureInfo.InvariantCulture) },
                                                    { "Consecutive failed values", monotonicFailedConsecutiveValues.ToString(CultureInfo.InvariantCulture) },
                                                    { "Max consecutive failed values", monontonicMaxFailedConsecutiveValues.ToString(CultureInfo.InvariantCulture) },
                                                    { "Total failed values", monotonicFailedValues.ToString(CultureInfo.InvariantCulture) },
                                                    { "Tag", Tag },
                                                    { "Range", $"{timeRange.Start} - {timeRange.End}" },
                                                    { "Outing", $"{m_parent.OutingDataProvider.Outing.Id}" }
                                                });
                    }
                    else if (monotonicFailedValues > 0)
                    {
                        m_logger.Value.LogEvent("Monotonicity check passed with issues",
                                                new Dictionary<string, string>
                                                {
                                                    { "Max consecutive failed values", monontonicMaxFailedConsecutiveValues.ToString(CultureInfo.InvariantCulture) },
                                                    { "Total failed values", monotonicFailedValues.ToString(CultureInfo.InvariantCulture) },
                                                    { "Tag", Tag },
                                                    { "Range", $"{timeRange.Start} - {timeRange.End}" },
                                                    { "Outing", $"{m_parent.OutingDataProvider.Outing.Id}" }
                                                });
                    }

                    // Valid needs both an unbroken rise and at least one accepted sample. A range
                    // holding only NaN samples is therefore invalid.
                    isValidTagDataInRange = isMonotonicallyIncreasing && valueTotimestamps.Count > 0;
                }

                // An invalid domain keeps empty tables, so no stale samples from a failed load
                // remain.
                if (!isValidTagDataInRange)
                {
                    valueTotimestamps.Clear();
                    timestampToValues.Clear();
                }

                // These assignments happen under the caller's writer lock, so readers see the flag
                // and the tables change together.
                IsValid = isValidTagDataInRange;
                UpdateValidityState(isValidTagDataInRange ? DataDomainValidityState.Valid : DataDomainValidityState.Invalid);

                m_valueToTimestamps = valueTotimestamps;
                m_timestampToValues = timestampToValues;

                // Recorded even when the load is invalid, so the same range object is not reloaded
                // until it changes or the data is invalidated.
                m_loadedTimeRange = timeRange;
            }
        }

        /// <summary>
        /// Accepted values only rise, so the first and last entries by timestamp are the domain's
        /// minimum and maximum. Both callers invoke this only when IsValid, which guarantees at
        /// least one entry.
        /// </summary>
        private IRange CreateRange()
        {
            return m_rangeFactory(m_timestampToValues.Values.First(), m_timestampToValues.Values.Last());
        }

        /// <summary>
        /// Start resolves through the nearest-minimum search and end through the nearest-maximum
        /// search. If either is NaN, the start &lt;= end test is false and the NaN range is kept.
        /// An inverted pair is also rejected.
        /// </summary>
        private IRange CreateSubRange(ITimeRange parentTimeSubRange)
        {
            IRange subRange = s_invalidRange;

            if (parentTimeSubRange != null)
            {
                double start = GetRangeValue(parentTimeSubRange.Start, m_channelDomainValueFinder.BinarySearchForNearestMinimumValue);

                double end = GetRangeValue(parentTimeSubRange.End, m_channelDomainValueFinder.BinarySearchForNearestMaximumValue);

                if (start <= end)
                {
                    subRange = m_rangeFactory(start, end);
                }
            }

            return subRange;
        }

        /// <summary>
        /// If no exact entry exists and the finder returns null, NaN is returned.
        /// </summary>
        private double GetRangeValue(TimeSpan timestamp, Func<TimeSpan, IReadOnlyDictionary<TimeSpan, double>, double?> nearestValueSelector)
        {
            // With exactly one entry, that value is returned for any timestamp. With no entries,
            // the result is NaN.
            if (!m_timestampToValues.TryGetValue(timestamp, out double rangeValue))
            {
                rangeValue = double.NaN;

                if (m_timestampToValues.Count > 1)
                {
                    double? value = nearestValueSelector(timestamp, m_timestampToValues);

                    if (value != null)
                    {
                        rangeValue = value.Value;
                    }
                }
                else if (m_timestampToValues.Count == 1)
                {
                    rangeValue = m_timestampToValues.Values.First();
                }
            }
            return rangeValue;
        }

        /// <summary>
        /// NaN stands for a missing sample, and such values skip conversion and every table update.
        /// </summary>
        private static bool IsRelevantDomainValue(double domainValue) => !double.IsNaN(domainValue);

        /// <summary>
        /// Converts from the provider's unit to the domain's UnitTag, and only when the two unit
        /// tags differ.
        /// </summary>
        private double Convert(double value)
        {
            if (m_requiresConversion)
            {
                value = m_unitsDatabaseService.Convert(value, m_channelDataProvider.UnitTag, UnitTag);
            }

            return value;
        }

        /// <summary>
        /// A zero-length range counts as invalid, as does null, so LoadRangeAsync reads no data for
        /// it.
        /// </summary>
        internal static bool IsValidTimeRange(ITimeRange timeRange) => timeRange is not null && timeRange.Duration != TimeSpan.Zero;
    }
}
