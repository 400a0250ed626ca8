/*
 * Builds block data providers for aperiodic file channels by choosing, at run time, the closed
 * generic AperiodicFileChannelBlockDataProvider<,> that matches a channel's raw and calibrated
 * data types. CreateBlock maps both DataType values to CLR types, finds the matching constructor
 * by reflection, caches it per type pair in a static dictionary, and invokes it with the block,
 * its predecessor, the channel, its reader and the services held by this factory and its base. The
 * aperiodic sample finder and sample factory are passed to every provider it creates.
 */
using GalriRa.AnalysisEngine.Calculators;
using GalriRa.AnalysisEngine.Interpolation;
using GalriRa.DataAccess;
using GalriRa.DataAccess.Data;
using GalriRa.DataAccess.Documents;
using Qualefen.Data;
using Qualefen.Threading;
using System;
using System.Collections.Concurrent;
using System.Reflection;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks.File
{
    public class AperiodicFileChannelBlockDataProviderFactory : ChannelBlockDataProviderFactory<IAperiodicFileChannelBlock>,
        IAperiodicChannelBlockDataProviderFactory
    {
        private readonly IAperiodicSampleFinder m_aperiodicSampleFinder;
        private readonly IAperiodicSampleFactory m_aperiodicSampleFactory;
        /// <summary>
        /// Static, so every instance of this factory shares it; keyed by the (raw, calibrated)
        /// DataType pair so the reflection lookup runs once per pair. When two threads miss at
        /// once, both look the constructor up and TryAdd keeps the first, and both find the same
        /// constructor.
        /// </summary>
        private static readonly ConcurrentDictionary<(DataType, DataType), ConstructorInfo> s_constructorCache = new ConcurrentDictionary<(DataType, DataType), ConstructorInfo>();
        private static readonly ConcurrentDictionary<DataType, IMonotonicSampleFinder> s_sampleFinderCache = new ConcurrentDictionary<DataType, IMonotonicSampleFinder>();

        [Obsolete("This class should be instantiated via AutoFac.")]
        public AperiodicFileChannelBlockDataProviderFactory(IInterpolatorSelector interpolatorSelector, ICalibrator calibrator, IAperiodicSampleFinder aperiodicSampleFinder,
            IMeasurementFactory measurementFactory, CalibrationRecordFactoryWithUnit calibrationRecordFactory, IAperiodicSampleFactory aperiodicSampleFactory,
            Func<ISemaphoreSlim> semaphoreFactory, MonotonicSampleFinderFactory monotonicSampleFinderFactory, ICalibrationConstraintCalculator calibrationConstraintCalculator)
            : base(interpolatorSelector, calibrator, measurementFactory, calibrationRecordFactory, semaphoreFactory, monotonicSampleFinderFactory, calibrationConstraintCalculator)
        {
            m_aperiodicSampleFinder = aperiodicSampleFinder ?? throw new ArgumentNullException(nameof(aperiodicSampleFinder));
            m_aperiodicSampleFactory = aperiodicSampleFactory ?? throw new ArgumentNullException(nameof(aperiodicSampleFactory));
        }

        protected override IChannelBlockDataProvider CreateBlock(IAperiodicFileChannelBlock channelBlock,
            IAperiodicFileChannelBlock previousBlock, IChannel channel, IInterpolator calibratedValueInterpolator,
            ICalibrationRecord calibrationRecord, IChannelReader channelReader)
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
                var channelType = typeof(AperiodicFileChannelBlockDataProvider<,>).MakeGenericType(rawDataType, calibratedDataType);

                // The type list must match the provider constructor's parameters in order; the
                // last entry is IMonotonicSampleFinder<> closed over the calibrated CLR type.
                constructor = channelType.GetConstructor(new Type[] { typeof(IAperiodicFileChannelBlock), typeof(IAperiodicFileChannelBlock), typeof(IChannel), typeof(IChannelReader),
                    typeof(IInterpolator), typeof(ICalibrator), typeof(ICalibrationRecord), typeof(IAperiodicSampleFinder), typeof(IMeasurementFactory), typeof(IAperiodicSampleFactory), typeof(Func<ISemaphoreSlim>), monotonicSampleFinderInterfaceType });
                s_constructorCache.TryAdd((channel.RawDataType, channel.CalibratedDataType), constructor);
            }

            // A finder for this calibrated DataType is taken from the static cache when present;
            // otherwise MonotonicSampleFinderFactory makes one for the calibrated CLR type.
            if (!s_sampleFinderCache.TryGetValue(channel.CalibratedDataType, out var monotonicSampleFinder))
            {
                monotonicSampleFinder = MonotonicSampleFinderFactory(calibratedDataType);
            }
            // Arguments are positional and must follow the type list used to find the constructor.
            // Calibrator, MeasurementFactory and SemaphoreFactory come from the base factory, and
            // the as cast yields null for a result that is not an IChannelBlockDataProvider.
            return constructor.Invoke(new object[] { channelBlock, previousBlock, channel, channelReader, calibratedValueInterpolator,
                            Calibrator, calibrationRecord, m_aperiodicSampleFinder, MeasurementFactory, m_aperiodicSampleFactory, SemaphoreFactory, monotonicSampleFinder }) as IChannelBlockDataProvider;
        }
    }
}
