/*
 * Maintains the per-block time-delta data providers for a single-input coded math channel that
 * depends on both the datum and time regions, building each one through an injected factory. It
 * listens to the datum provider's active data span, to that span's Range and ChannelDataDomain,
 * and to the session's InvalidateDatumDependents event, and each of those notifications ends in
 * Reset. The constructor makes these subscriptions, and DisposeOnce must undo them in the same
 * shape.
 */
using System;
using System.Collections.Generic;
using GalriRa.AnalysisEngine.Calculators;
using GalriRa.AnalysisEngine.Interpolation;
using GalriRa.AnalysisEngine.MathChannels;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.AnalysisEngine.Providers.Outing.Datum;
using GalriRa.AnalysisEngine.Sessions;
using GalriRa.DataAccess.Data;
using Qualefen;
using Qualefen.Caching;
using Qualefen.Data;
using Qualefen.Extensions;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks.Math
{
    public class TimeDeltaChannelBlockDataProviderRepository :
        InvalidatablePeriodicMathChannelBlockDataProviderRepositoryBase<ISingleInputCodedMathChannel>,
        ITimeDeltaChannelBlockDataProviderRepository
    {
        /// <summary>
        /// Injected delegate that builds each block's provider; CreateChannelBlockDataProvider
        /// calls it with the block pair plus the channel, interpolator, calibration record, input
        /// repositories and outing provider held by the base class.
        /// </summary>
        private readonly TimeDeltaChannelBlockDataProviderFactory m_timeDeltaChannelBlockDataProviderFactory;
        /// <summary>
        /// Read through Value in both the constructor and DisposeOnce, so the session is resolved
        /// as soon as the repository is constructed.
        /// </summary>
        private readonly Lazy<IAnalysisEngineSession> m_analysisEngineSession;
        /// <summary>
        /// Kept so DisposeOnce can detach from the same ActiveDataSpan event and unhook whichever
        /// span is active at disposal time.
        /// </summary>
        private readonly IDatumChannelDataProvider m_datumChannelDataProvider;

        [Obsolete("This class should be instantiated via AutoFac.")]
        public TimeDeltaChannelBlockDataProviderRepository(
            IEnumerable<IPeriodicMathChannelBlock> blocks,
            ISingleInputCodedMathChannel channel,
            IReadOnlyDictionary<string, IChannelBlockDataProviderRepository> inputRepositories,
            IDatumChannelDataProvider datumChannelDataProvider,
            IOutingDataProvider outingDataProvider,
            TimeDeltaChannelBlockDataProviderFactory timeDeltaChannelBlockDataProviderFactory,
            IChannelBlockFinder channelBlockFinder,
            Func<IConcurrentWeakReferenceCache<int, IChannelBlockDataProvider<double>>> cacheFactory,
            Func<IConcurrentWeakReferenceCache<int, INeighborChannelBlockDataProvider<double>>> neighborCacheFactory,
            INeighborChannelBlockDataProviderFactory neighborChannelBlockDataProviderFactory,
            IInterpolatorSelector interpolatorSelector,
            CalibrationRecordFactoryWithUnit calibrationRecordFactory,
            Lazy<IAnalysisEngineSession> analysisEngineSession,
            ICalibrationConstraintCalculator calibrationConstraintCalculator
        ) : base(blocks, channel, inputRepositories, channelBlockFinder, cacheFactory, neighborCacheFactory,
            neighborChannelBlockDataProviderFactory, interpolatorSelector, calibrationRecordFactory,
            calibrationConstraintCalculator, outingDataProvider)
        {
            m_timeDeltaChannelBlockDataProviderFactory =
                timeDeltaChannelBlockDataProviderFactory.ThrowIfNull(nameof(timeDeltaChannelBlockDataProviderFactory));
            m_analysisEngineSession = analysisEngineSession.ThrowIfNull(nameof(analysisEngineSession));
            m_datumChannelDataProvider = datumChannelDataProvider.ThrowIfNull(nameof(datumChannelDataProvider));

            // Both checks run after the base constructor and the field assignments but before any
            // event is subscribed, so a rejected channel leaves no handlers attached.
            if (!MathChannel.IsDatumDependent)
            {
                throw new ArgumentException("channel must be datum dependent.", nameof(channel));
            }

            if (!MathChannel.IsRegionDependent)
            {
                throw new ArgumentException("channel must be region dependent.", nameof(channel));
            }

            // Order matters: the span-level handler is attached first, and then the current span's
            // Range and ChannelDataDomain handlers are attached by treating construction as a
            // change from null to that span. skipReset avoids resetting a repository that has only
            // just been built.
            datumChannelDataProvider.ActiveDataSpan.ValueChanged += ActiveDataSpan_ValueChanged;
            ActiveDataSpanChanged(null!, datumChannelDataProvider.ActiveDataSpan.Value!, skipReset: true);
            m_analysisEngineSession.Value.AnalysisDataProvider.InvalidateDatumDependents += 
                AnalysisDataProvider_InvalidateDatumDependents;
        }

        protected override void DisposeOnce()
        {
            m_datumChannelDataProvider.ActiveDataSpan.ValueChanged -= ActiveDataSpan_ValueChanged;
            // Detaching ValueChanged first means no later span change can re-hook handlers.
            // Treating disposal as a change from the current span to null then unhooks that span's
            // Range and ChannelDataDomain handlers.
            ActiveDataSpanChanged(m_datumChannelDataProvider.ActiveDataSpan.Value!, null!, skipReset: true);
            m_analysisEngineSession.Value.AnalysisDataProvider.InvalidateDatumDependents -= 
                AnalysisDataProvider_InvalidateDatumDependents;
            base.DisposeOnce();
        }

        protected override IChannelBlockDataProvider<double> CreateChannelBlockDataProvider(
            IPeriodicMathChannelBlock currentBlock, 
            IPeriodicMathChannelBlock previousBlock)
        {
            // Every block provider shares this repository's datum provider, so all blocks measure
            // time deltas against the same datum span.
            return m_timeDeltaChannelBlockDataProviderFactory.Invoke(
                currentBlock,
                previousBlock,
                MathChannel,
                CalibratedValueInterpolator,
                CalibrationRecord,
                InputRepositories,
                m_datumChannelDataProvider,
                OutingDataProvider);
        }

        /// <summary>
        /// The time-delta providers read the active span's ChannelDataDomain and Range in
        /// ApplyMathAsync, so a change to either one triggers Reset.
        /// </summary>
        private void ActiveDataSpan_ChannelDataDomain_ValueChanged(object sender, ValueChangedEventArgs<IChannelDataDomain?> e)
        {
            Reset();
        }

        private void ActiveDataSpan_Range_ValueChanged(object sender, ValueChangedEventArgs<ITimeRange?> e)
        {
            Reset();
        }

        private void AnalysisDataProvider_InvalidateDatumDependents(object sender, EventArgs e)
        {
            Reset();
        }

        /// <summary>
        /// The null-forgiving operators only satisfy the compiler; ActiveDataSpanChanged accepts
        /// either value being null.
        /// </summary>
        private void ActiveDataSpan_ValueChanged(object sender, ValueChangedEventArgs<IOutingDataSpan?> e)
        {
            ActiveDataSpanChanged(e.OldValue!, e.NewValue!);
        }

        /// <summary>
        /// Moves the Range and ChannelDataDomain handlers from the old span to the new one, so only
        /// the active span's changes cause a Reset. For example, switching from span A to span B
        /// unhooks A, hooks B, and then resets unless skipReset is true.
        /// </summary>
        private void ActiveDataSpanChanged(IOutingDataSpan? oldValue, IOutingDataSpan? newValue,
            bool skipReset = false)
        {
            if (oldValue is not null)
            {
                oldValue.Range.ValueChanged -= ActiveDataSpan_Range_ValueChanged;
                oldValue.ChannelDataDomain.ValueChanged -= ActiveDataSpan_ChannelDataDomain_ValueChanged;
            }

            if (newValue is not null)
            {
                newValue.Range.ValueChanged += ActiveDataSpan_Range_ValueChanged;
                newValue.ChannelDataDomain.ValueChanged += ActiveDataSpan_ChannelDataDomain_ValueChanged;
            }

            if (!skipReset)
            {
                Reset();
            }
        }
    }
}
