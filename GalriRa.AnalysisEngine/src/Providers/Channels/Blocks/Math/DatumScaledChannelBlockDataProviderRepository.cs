/*
 * Repository for datum-scaled math channels that builds one DatumScaledChannelBlockDataProvider
 * per periodic math block, passing each the same scaling factor provider. It takes ownership of
 * that provider through Autofac's Owned<T>, subscribes to its Invalidated event to reset the base
 * repository, and on disposal unsubscribes and disposes it. The constructor rejects channels that
 * are not both datum dependent and region dependent.
 */
using GalriRa.AnalysisEngine.Calculators;
using GalriRa.AnalysisEngine.Interpolation;
using GalriRa.AnalysisEngine.MathChannels;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.AnalysisEngine.Providers.Outing.Datum;
using GalriRa.DataAccess.Data;
using Autofac.Features.OwnedInstances;
using Qualefen.Caching;
using Qualefen.Data;
using System;
using System.Collections.Generic;
using static Qualefen.Extensions.ThrowHelper;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks.Math
{
    public class DatumScaledChannelBlockDataProviderRepository : InvalidatablePeriodicMathChannelBlockDataProviderRepositoryBase<ISingleInputCodedMathChannel>, 
        IDatumScaledChannelBlockDataProviderRepository
    {
        private readonly DatumScaledChannelBlockDataProviderFactory m_datumScaledChannelBlockDataProviderFactory;
        /// <summary>
        /// Owned&lt;T&gt; hands disposal of the provider and its lifetime scope to this repository,
        /// which releases it in DisposeOnce.
        /// </summary>
        private readonly Owned<IDatumToOutingTimeRegionScalingFactorProvider> m_datumToOutingTimeRegionScalingFactorProvider;

        [Obsolete("This class should be instantiated via AutoFac.")]
        public DatumScaledChannelBlockDataProviderRepository(IEnumerable<IPeriodicMathChannelBlock> blocks, ISingleInputCodedMathChannel channel, 
            IReadOnlyDictionary<string, IChannelBlockDataProviderRepository> inputRepositories, 
            Owned<IDatumToOutingTimeRegionScalingFactorProvider> datumToOutingTimeRegionScalingFactorProvider,
            DatumScaledChannelBlockDataProviderFactory datumScaledChannelBlockDataProviderFactory,
            IChannelBlockFinder channelBlockFinder, Func<IConcurrentWeakReferenceCache<int, IChannelBlockDataProvider<double>>> cacheFactory,
            Func<IConcurrentWeakReferenceCache<int, INeighborChannelBlockDataProvider<double>>> neighborCacheFactory, INeighborChannelBlockDataProviderFactory neighborChannelBlockDataProviderFactory,
            IInterpolatorSelector interpolatorSelector, CalibrationRecordFactoryWithUnit calibrationRecordFactory, ICalibrationConstraintCalculator calibrationConstraintCalculator, IOutingDataProvider outingDataProvider)
            : base(blocks, channel, inputRepositories, channelBlockFinder, cacheFactory, neighborCacheFactory, neighborChannelBlockDataProviderFactory, 
                  interpolatorSelector, calibrationRecordFactory, calibrationConstraintCalculator, outingDataProvider)
        {
            m_datumScaledChannelBlockDataProviderFactory = datumScaledChannelBlockDataProviderFactory.ThrowIfNull(nameof(datumScaledChannelBlockDataProviderFactory));
            m_datumToOutingTimeRegionScalingFactorProvider = datumToOutingTimeRegionScalingFactorProvider.ThrowIfNull(nameof(datumToOutingTimeRegionScalingFactorProvider));

            // Both checks run before the event subscription, so a rejected channel leaves no
            // handler attached. The owned provider is not disposed here;
            // DatumScaledChannelBlockDataProviderRepositoryAsyncFactory disposes it in its finally
            // block when construction throws.
            if (!MathChannel.IsDatumDependent)
            {
                throw new ArgumentException("channel must be datum dependent.", nameof(channel));
            }

            if (!MathChannel.IsRegionDependent)
            {
                throw new ArgumentException("channel must be region dependent.", nameof(channel));
            }

            m_datumToOutingTimeRegionScalingFactorProvider.Value.Invalidated += m_datumToOutingTimeRegionScalingFactorProvider_Invalidated;
        }

        protected override void DisposeOnce()
        {
            // Unsubscribing before disposal removes the provider's event reference to this
            // repository before the owned scope is released, and the base class is disposed last.
            m_datumToOutingTimeRegionScalingFactorProvider.Value.Invalidated -= m_datumToOutingTimeRegionScalingFactorProvider_Invalidated;
            m_datumToOutingTimeRegionScalingFactorProvider.Dispose();
            base.DisposeOnce();
        }

        protected override IChannelBlockDataProvider<double> CreateChannelBlockDataProvider(IPeriodicMathChannelBlock currentBlock,
            IPeriodicMathChannelBlock previousBlock)
        {
            // The factory delegate gets the repository's math channel, interpolator, calibration
            // record, input repositories and outing data provider, plus the owned provider's
            // Value, which all blocks share.
            return m_datumScaledChannelBlockDataProviderFactory(currentBlock, previousBlock, MathChannel, CalibratedValueInterpolator, CalibrationRecord, InputRepositories,
                m_datumToOutingTimeRegionScalingFactorProvider.Value, OutingDataProvider);
        }

        private void m_datumToOutingTimeRegionScalingFactorProvider_Invalidated(object sender, EventArgs e)
        {
            // Any invalidation of the scaling factors calls the base Reset, without checking the
            // sender or the arguments.
            Reset();
        }
    }
}
