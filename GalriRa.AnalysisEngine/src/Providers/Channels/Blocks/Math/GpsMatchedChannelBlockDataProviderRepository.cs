/*
 * Builds GPS-matched distance providers for a coded math channel, which must be both datum
 * dependent and region dependent. Every provider created between resets receives the same index
 * lookup, taken from a lazily created instance. Reset swaps in a fresh lazy lookup before running
 * the base reset. Resets happen when the datum distance or region progress provider is
 * invalidated, when the datum's active data span is replaced, or when the current span's range
 * changes. The constructor attaches these handlers and DisposeOnce detaches them.
 */
using System;
using System.Collections.Generic;
using GalriRa.AnalysisEngine.Calculators;
using GalriRa.AnalysisEngine.Interpolation;
using GalriRa.AnalysisEngine.MathChannels;
using GalriRa.AnalysisEngine.Providers.Channels.Blocks.Math.GpsMatched;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.AnalysisEngine.Providers.Outing.Datum;
using GalriRa.DataAccess.Data;
using GalriRa.Tags;
using Qualefen;
using Qualefen.Caching;
using Qualefen.Data;
using Qualefen.Extensions;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks.Math
{
    /// <summary>
    /// A collection of <see cref="IChannelBlockDataProvider{T}"/> objects that calculates linear distance based on GPS.
    /// </summary>
    public class GpsMatchedChannelBlockDataProviderRepository : InvalidatablePeriodicMathChannelBlockDataProviderRepositoryBase<ICodedMathChannel>,
        IGpsMatchedChannelBlockDataProviderRepository
    {
        readonly GpsMatchedChannelBlockDataProviderFactory m_providerFactory;
        readonly IDatumChannelDataProvider m_datumDistanceDataProvider;
        readonly IDatumChannelDataProvider m_datumRegionProgressDataProvider;
        readonly IGpsVectorChannelDataProvider m_gpsDataProvider;
        readonly IGpsVectorChannelDataProviderRepository m_gpsDataProviderRepository;
        /// <summary>
        /// Makes a new index lookup each time a reset needs one.
        /// </summary>
        readonly Func<IGpsMatchedIndexLookup> m_matchedIndexLookupFactory;

        /// <summary>
        /// Not readonly because Reset replaces it. It is Lazy so a lookup is only built once a
        /// provider is actually created.
        /// </summary>
        Lazy<IGpsMatchedIndexLookup> m_indexLookup;

        /// <summary>
        /// Initializes a new instance of the <see cref="GpsMatchedChannelBlockDataProviderRepository"/> class.
        /// </summary>
        /// <remarks>
        /// This constructor is required by Autofac so that it can determine the order of instantiation of dependencies. The use of this
        /// particular constructor is not recommended since it leaves certain dependencies unassigned.
        /// </remarks>
        [Obsolete("This class should be instantiated via AutoFac.")]
        public GpsMatchedChannelBlockDataProviderRepository(IEnumerable<IPeriodicMathChannelBlock> blocks, ICodedMathChannel channel, IReadOnlyDictionary<string, IChannelBlockDataProviderRepository> inputRepositories,
            IChannelBlockFinder channelBlockFinder, Func<IConcurrentWeakReferenceCache<int, IChannelBlockDataProvider<double>>> cacheFactory, Func<IConcurrentWeakReferenceCache<int, INeighborChannelBlockDataProvider<double>>> neighborCacheFactory,
            INeighborChannelBlockDataProviderFactory neighborChannelBlockDataProviderFactory, IInterpolatorSelector interpolatorSelector,
            CalibrationRecordFactoryWithUnit calibrationRecordFactory, GpsMatchedChannelBlockDataProviderFactory providerFactory,
            IDatumChannelDataProvider datumDistanceDataProvider, IDatumChannelDataProvider datumRegionProgressDataProvider, IGpsVectorChannelDataProvider gpsDataProvider,
            IOutingDataProvider outingDataProvider, ICalibrationConstraintCalculator calibrationConstraintCalculator,
            IGpsVectorChannelDataProviderRepository gpsDataProviderRepository, Func<IGpsMatchedIndexLookup> matchedIndexLookupFactory)
            : base(blocks, channel, inputRepositories, channelBlockFinder, cacheFactory, neighborCacheFactory, neighborChannelBlockDataProviderFactory,
                interpolatorSelector, calibrationRecordFactory, calibrationConstraintCalculator, outingDataProvider)
        {
            m_providerFactory = ThrowHelper.ThrowIfNull(providerFactory, nameof(providerFactory));
            m_datumDistanceDataProvider = ThrowHelper.ThrowIfNull(datumDistanceDataProvider, nameof(datumDistanceDataProvider));
            m_datumRegionProgressDataProvider = ThrowHelper.ThrowIfNull(datumRegionProgressDataProvider, nameof(datumRegionProgressDataProvider));
            m_gpsDataProvider = ThrowHelper.ThrowIfNull(gpsDataProvider, nameof(gpsDataProvider));
            m_gpsDataProviderRepository = ThrowHelper.ThrowIfNull(gpsDataProviderRepository, nameof(gpsDataProviderRepository));
            m_matchedIndexLookupFactory = ThrowHelper.ThrowIfNull(matchedIndexLookupFactory, nameof(matchedIndexLookupFactory));

            // The factory is not invoked here; it runs on the first read of m_indexLookup.Value.
            m_indexLookup = new Lazy<IGpsMatchedIndexLookup>(m_matchedIndexLookupFactory);

            // These checks run after the fields are assigned, and they throw ArgumentException
            // naming the channel parameter.
            if (!MathChannel.IsDatumDependent)
            {
                throw new ArgumentException($"{nameof(channel)} must be datum dependent.", nameof(channel));
            }

            if (!MathChannel.IsRegionDependent)
            {
                throw new ArgumentException($"{nameof(channel)} must be region dependent.", nameof(channel));
            }

            m_datumDistanceDataProvider.Invalidated += m_datumDistanceDataProvider_Invalidated;
            m_datumRegionProgressDataProvider.Invalidated += m_datumRegionProgressDataProvider_Invalidated;

            // Handles replacement of the active span. The initial call only attaches to the
            // current span's range, with skipReset so construction does not trigger a reset.
            IReadOnlyNotifiableValue<IOutingDataSpan> datumRegion = m_datumDistanceDataProvider.ActiveDataSpan;
            datumRegion.ValueChanged += DatumDataSpan_ValueChanged;
            DatumDataSpanChanged(null, datumRegion.Value, skipReset: true);
        }

        /// <inheritdoc />
        protected override void DisposeOnce()
        {
            m_datumDistanceDataProvider.Invalidated -= m_datumDistanceDataProvider_Invalidated;
            m_datumRegionProgressDataProvider.Invalidated -= m_datumRegionProgressDataProvider_Invalidated;
            m_datumDistanceDataProvider.ActiveDataSpan.ValueChanged -= DatumDataSpan_ValueChanged;
            // Passing the current span as the old value detaches the range handler. The null new
            // value attaches nothing, and skipReset avoids a reset during disposal.
            DatumDataSpanChanged(m_datumDistanceDataProvider.ActiveDataSpan.Value, null, skipReset: true);

            base.DisposeOnce();
        }

        /// <inheritdoc />
        protected override IChannelBlockDataProvider<double> CreateChannelBlockDataProvider(IPeriodicMathChannelBlock currentBlock, IPeriodicMathChannelBlock previousBlock) => m_providerFactory.Invoke(currentBlock, previousBlock,
            MathChannel, CalibratedValueInterpolator, CalibrationRecord, InputRepositories, m_datumDistanceDataProvider,
            m_datumRegionProgressDataProvider, m_gpsDataProvider, m_gpsDataProviderRepository, OutingDataProvider, m_indexLookup.Value);

        void m_datumDistanceDataProvider_Invalidated(object sender, EventArgs e) => Reset();

        void m_datumRegionProgressDataProvider_Invalidated(object sender, EventArgs e) => Reset();

        /// <summary>
        /// A change to the current datum span's time range resets the repository, just as a new
        /// span does.
        /// </summary>
        void DatumDataSpan_Range_ValueChanged(object sender, ValueChangedEventArgs<ITimeRange> e) => Reset();

        void DatumDataSpan_ValueChanged(object sender, ValueChangedEventArgs<IOutingDataSpan> e) => DatumDataSpanChanged(e.OldValue, e.NewValue);

        /// <summary>
        /// Moves the range subscription from the old span to the new one; either may be null, for
        /// example when there is no active span.
        /// </summary>
        void DatumDataSpanChanged(IOutingDataSpan oldValue, IOutingDataSpan newValue, bool skipReset = false)
        {
            if (oldValue is not null)
            {
                oldValue.Range.ValueChanged -= DatumDataSpan_Range_ValueChanged;
            }

            if (newValue is not null)
            {
                newValue.Range.ValueChanged += DatumDataSpan_Range_ValueChanged;
            }

            if (!skipReset)
            {
                Reset();
            }
        }

        /// <inheritdoc />
        protected override void Reset()
        {
            // The lookup is replaced before base.Reset runs, so any provider created from then on
            // gets a new lookup, not the one holding indices registered against the previous
            // datum.
            m_indexLookup = new Lazy<IGpsMatchedIndexLookup>(m_matchedIndexLookupFactory);

            base.Reset();
        }
    }
}
