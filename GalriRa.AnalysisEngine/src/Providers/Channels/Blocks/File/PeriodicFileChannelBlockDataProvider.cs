/*
 * Reads periodic channel samples from files and builds the providers that do so.
 * PeriodicFileChannelBlockDataProvider<,> supplies the two loads its base class asks for: every
 * raw sample of its own block, and the last raw sample of the previous block, both through an
 * IChannelReader. PeriodicFileChannelBlockDataProviderFactory picks the closed generic provider
 * from a channel's raw and calibrated DataType values, finds its constructor by reflection once
 * per type pair, and invokes it with the block, previous block, channel, reader and the base
 * factory's services.
 */
using GalriRa.DataAccess;
using GalriRa.DataAccess.Data;
using Qualefen.Data;
using Qualefen.Threading;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Interpolation;
using System.Collections.Concurrent;
using System.Reflection;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks.File
{
    public class PeriodicFileChannelBlockDataProvider<TRawValue, TCalibratedValue> : PeriodicChannelBlockDataProvider<TRawValue, TCalibratedValue, IPeriodicFileChannelBlock>
        where TRawValue : struct, IEquatable<TRawValue>
        where TCalibratedValue : struct, IEquatable<TCalibratedValue>, IComparable<TCalibratedValue>
    {
        private readonly IChannelReader m_channelReader;

        [Obsolete("Instantiate via Autofac instead")]
        public PeriodicFileChannelBlockDataProvider(IPeriodicFileChannelBlock channelBlock, IPeriodicFileChannelBlock previousChannelBlock, 
            GalriRa.DataAccess.Documents.IChannel channel, IChannelReader channelReader, IInterpolator calibratedValueInterpolator, ICalibrator calibrator, 
            ICalibrationRecord calibrationRecord, IMeasurementFactory measurementFactory, Func<ISemaphoreSlim> semaphoreFactory, IMonotonicSampleFinder<TCalibratedValue> monotonicSampleFinder)
            : base(channelBlock, previousChannelBlock, channel, calibratedValueInterpolator, calibrator, calibrationRecord, measurementFactory,semaphoreFactory, monotonicSampleFinder)
        {
            m_channelReader = channelReader ?? throw new ArgumentNullException(nameof(channelReader));
        }

        /// <summary>
        /// The current block is wrapped in a one-element array, so the reader returns all of this
        /// block's raw samples.
        /// </summary>
        protected override Task<IEnumerable<TRawValue>> LoadCurrentBlockSamplesAsync(CancellationToken cancellationToken)
        {
            return m_channelReader.ReadPeriodicSamplesAsync<TRawValue>(new[] { ChannelBlock }, cancellationToken);
        }

        /// <summary>
        /// Returns null when there is no previous block or it holds no samples, so the base class
        /// gets no carried-over value in those cases.
        /// </summary>
        protected override async Task<TRawValue?> TryLoadPreviousBlockLastSampleAsync(CancellationToken cancellationToken)
        {
            TRawValue? lastValue = null;
            if (PreviousChannelBlock != null && PreviousChannelBlock.NumberOfSamples > 0)
            {
                // Index NumberOfSamples - 1 is the last sample: a previous block with 500 samples
                // is read at index 499, and the check above keeps an empty block from giving index
                // -1.
                lastValue = await m_channelReader.ReadSinglePeriodicSampleAsync<TRawValue>(PreviousChannelBlock, PreviousChannelBlock.NumberOfSamples - 1, cancellationToken).ConfigureAwait(false);
            }
            return lastValue;
        }
    }

    public class PeriodicFileChannelBlockDataProviderFactory : ChannelBlockDataProviderFactory<IPeriodicChannelBlock>, IPeriodicChannelBlockDataProviderFactory
    {
        /// <summary>
        /// Static and keyed by the (raw, calibrated) DataType pair, so every instance of this
        /// factory shares the reflection result; concurrent misses each look it up and TryAdd keeps
        /// the first.
        /// </summary>
        private static readonly ConcurrentDictionary<(DataType, DataType), ConstructorInfo> s_constructorCache = new ConcurrentDictionary<(DataType, DataType), ConstructorInfo>();
        private static readonly ConcurrentDictionary<DataType, IMonotonicSampleFinder> s_monotonicSampleFinderCache = new ConcurrentDictionary<DataType, IMonotonicSampleFinder>();

        [Obsolete("This class should be instantiated via AutoFac.")]
        public PeriodicFileChannelBlockDataProviderFactory(IInterpolatorSelector interpolatorSelector,
            ICalibrator calibrator, IMeasurementFactory measurementFactory, CalibrationRecordFactoryWithUnit calibrationRecordFactory,
            Func<ISemaphoreSlim> semaphoreFactory, MonotonicSampleFinderFactory monotonicSampleFinderFactory, GalriRa.AnalysisEngine.Calculators.ICalibrationConstraintCalculator calibrationConstraintCalculator)
            : base(interpolatorSelector, calibrator, measurementFactory, calibrationRecordFactory, semaphoreFactory, monotonicSampleFinderFactory, calibrationConstraintCalculator)
        {
        }

        protected override IChannelBlockDataProvider CreateBlock(IPeriodicChannelBlock channelBlock, IPeriodicChannelBlock previousBlock,
            GalriRa.DataAccess.Documents.IChannel channel, IInterpolator calibratedValueInterpolator, ICalibrationRecord calibrationRecord,
            IChannelReader channelReader)
        {
            if (channel is null)
            {
                throw new ArgumentNullException(nameof(channel));
            }

            var calibratedDataType = channel.CalibratedDataType.ToSystemDataType();
            var monotonicSampleFinderInterfaceType = typeof(IMonotonicSampleFinder<>).MakeGenericType(calibratedDataType);
            if (!s_constructorCache.TryGetValue((channel.RawDataType, channel.CalibratedDataType), out var constructor))
            {
                var rawDataType = channel.RawDataType.ToSystemDataType();
                var channelType = typeof(PeriodicFileChannelBlockDataProvider<,>).MakeGenericType(rawDataType, calibratedDataType);

                // The types must match, in order, the PeriodicFileChannelBlockDataProvider
                // constructor. Unlike the aperiodic factory, there is no aperiodic sample finder
                // or sample factory around the measurement factory.
                constructor = channelType.GetConstructor(new Type[] { typeof(IPeriodicFileChannelBlock), typeof(IPeriodicFileChannelBlock), typeof(GalriRa.DataAccess.Documents.IChannel), typeof(IChannelReader),
                    typeof(IInterpolator), typeof(ICalibrator), typeof(ICalibrationRecord), typeof(IMeasurementFactory), typeof(Func<ISemaphoreSlim>), monotonicSampleFinderInterfaceType });
                s_constructorCache.TryAdd((channel.RawDataType, channel.CalibratedDataType), constructor);
            }

            // A cached finder for the calibrated DataType is reused when present; otherwise one is
            // created for the calibrated CLR type.
            if (!s_monotonicSampleFinderCache.TryGetValue(channel.CalibratedDataType, out var monotonicSampleFinder))
            {
                monotonicSampleFinder = MonotonicSampleFinderFactory(calibratedDataType);
            }
            // Argument order mirrors the type list used to look up the constructor. A mismatch
            // fails at run time inside Invoke, not at compile time, and the as cast yields null if
            // the result is not an IChannelBlockDataProvider.
            return constructor.Invoke(new object[] { channelBlock, previousBlock, channel, channelReader, calibratedValueInterpolator,
                            Calibrator, calibrationRecord, MeasurementFactory, SemaphoreFactory, monotonicSampleFinder }) 
                            as IChannelBlockDataProvider;
        }
    }
}
