using System;
using System.Collections.Generic;
using Qualefen.Caching;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Services;
using GalriRa.AnalysisEngine.Interpolation;
using GalriRa.AnalysisEngine.MathChannels;
using GalriRa.AnalysisEngine.Calculators;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.DataAccess.Data;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks.Math
{
    /// <summary>
    /// Provides access to <see cref="IChannelBlockDataProviderRepository"/> objects that provide data
    /// for a <see cref="RegionProportionalMathChannelBlockDataProvider"/>.
    /// </summary>
    public class RegionProportionalMathChannelBlockDataProviderRepository : PeriodicMathChannelBlockDataProviderRepositoryBase<IMathChannel>, IRegionProportionalMathChannelBlockDataProviderRepository
    {
        #region Fields
        /// <summary>
        /// Creates one provider for each block; it is supplied by the container and must not be
        /// null.
        /// </summary>
        private readonly RegionProportionalMathChannelBlockDataProviderFactory m_channelBlockDataProviderFactory;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructs a new <see cref="RegionProportionalMathChannelBlockDataProviderRepository"/>.
        /// </summary>
        /// <param name="blocks"> All accessible <see cref="IPeriodicMathChannelBlock">channel blocks</see> that relate to <paramref name="channel"/>. </param>
        /// <param name="channel"> The associated <see cref="IMathChannel"/>. </param>
        /// <param name="inputRepositories"> All available, relevant input <see cref="IChannelBlockDataProviderRepository"/>. </param>
        /// <param name="channelBlockFinder"> The <see cref="IChannelBlockFinder"/> used to search for channel blocks. </param>
        /// <param name="cacheFactory"> The <see cref="Func{TResult}"/> used to create <see cref="IConcurrentWeakReferenceCache{TKey, TValue}"/> when required. </param>
        /// <param name="neighborCacheFactory"> The <see cref="Func{TResult}"/> used to create <see cref="IConcurrentWeakReferenceCache{TKey, TValue}"/> when required. </param>
        /// <param name="neighborChannelBlockDataProviderFactory"> The <see cref="INeighborChannelBlockDataProviderFactory"/> </param>
        /// <param name="interpolatorSelector"> The <see cref="IInterpolatorSelector"/> used to determine what type of interpolator should be assigned to a channel block. </param>
        /// <param name="calibrationRecordFactory"> The <see cref="CalibrationRecordFactoryWithUnit"/> delegate. </param>
        /// <param name="calibrationConstraintCalculator"> The <see cref="ICalibrationConstraintCalculator"/> instance. </param>
        /// <param name="outingDataProvider"> The <see cref="IOutingDataProvider"/> instance. </param>
        /// <param name="channelBlockDataProviderFactory"> The <see cref="RegionProportionalMathChannelBlockDataProviderFactory"/> Func. </param>
        [Obsolete("This class should be instantiated via AutoFac.")]
        public RegionProportionalMathChannelBlockDataProviderRepository(IEnumerable<IPeriodicMathChannelBlock> blocks,
                                                                        IMathChannel channel,
                                                                        IReadOnlyDictionary<string, IChannelBlockDataProviderRepository> inputRepositories,
                                                                        IChannelBlockFinder channelBlockFinder,
                                                                        Func<IConcurrentWeakReferenceCache<int, IChannelBlockDataProvider<double>>> cacheFactory,
                                                                        Func<IConcurrentWeakReferenceCache<int, INeighborChannelBlockDataProvider<double>>> neighborCacheFactory,
                                                                        INeighborChannelBlockDataProviderFactory neighborChannelBlockDataProviderFactory,
                                                                        IInterpolatorSelector interpolatorSelector,
                                                                        CalibrationRecordFactoryWithUnit calibrationRecordFactory,
                                                                        ICalibrationConstraintCalculator calibrationConstraintCalculator,
                                                                        IOutingDataProvider outingDataProvider,
                                                                        RegionProportionalMathChannelBlockDataProviderFactory channelBlockDataProviderFactory)
            : base(blocks, channel, inputRepositories, channelBlockFinder, cacheFactory, neighborCacheFactory, neighborChannelBlockDataProviderFactory, interpolatorSelector, calibrationRecordFactory, calibrationConstraintCalculator, outingDataProvider)
        {
            // The factory is checked before the channel, so a null factory is reported ahead of a
            // channel that is not region dependent.
            m_channelBlockDataProviderFactory = channelBlockDataProviderFactory.ThrowIfNull(nameof(channelBlockDataProviderFactory));

            // Each provider looks up primary time regions, so only a region dependent channel is
            // accepted. A non-dependent channel fails at construction, not at the first sample.
            if (!MathChannel.IsRegionDependent)
                throw new ArgumentException($"{nameof(channel)} must be region dependent.", nameof(channel));
        }
        #endregion

        #region Methods

        /// <summary>
        /// Each provider gets the repository's shared channel, interpolator, calibration record,
        /// input repositories and outing data provider; only the two blocks differ from call to
        /// call.
        /// </summary>
        protected override IChannelBlockDataProvider<double> CreateChannelBlockDataProvider(IPeriodicMathChannelBlock currentBlock, IPeriodicMathChannelBlock previousBlock)
        {
            // The arguments follow the order of the delegate's parameters, which the container
            // maps by type and position.
            return m_channelBlockDataProviderFactory.Invoke(currentBlock, previousBlock, MathChannel, CalibratedValueInterpolator, CalibrationRecord, InputRepositories, OutingDataProvider);
        }
        #endregion
    }
}
