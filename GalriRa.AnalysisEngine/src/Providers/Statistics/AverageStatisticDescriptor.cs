/*
 * Describes an average statistic over one source channel and builds the matching calculator.
 * Create picks the calculator's types from the operator repository. The accumulator is the widened
 * form of the input type, the output is the floating-point form of that accumulator, and the
 * calculator factory is called with all three types. Equality and hashing depend only on the class
 * and the source channel tag.
 */
using System;
using GalriRa.AnalysisEngine.Providers.Channels;
using GalriRa.Tags.Schema;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Providers.Statistics
{
    public class AverageStatisticDescriptor : SingleChannelStatisticDescriptor, IAverageStatisticDescriptor
    {
        private readonly IMeasurementOperatorRepository m_measurementOperatorRepository;
        private readonly AverageStatisticCalculatorFactory m_calculatorFactory;

        [Obsolete("This class should be instantiated via AutoFac.")]
        public AverageStatisticDescriptor(string channelTag, IMeasurementOperatorRepository measurementOperatorRepository, AverageStatisticCalculatorFactory calculatorFactory)
            : base(channelTag)
        {
            m_measurementOperatorRepository = measurementOperatorRepository ??
                                              throw new ArgumentNullException(nameof(measurementOperatorRepository));
            m_calculatorFactory = calculatorFactory ?? throw new ArgumentNullException(nameof(calculatorFactory));
        }

        /// <summary>
        /// Used by cloning: copies the repository and factory from an existing descriptor instead
        /// of null-checking new ones.
        /// </summary>
        private AverageStatisticDescriptor(AverageStatisticDescriptor parent, string channelTag)
            : base(channelTag)
        {
            m_measurementOperatorRepository = parent.m_measurementOperatorRepository;
            m_calculatorFactory = parent.m_calculatorFactory;
        }

        public override int GetHashCode()
        {
            return typeof(AverageStatisticDescriptor).GetHashCode() ^
                   SourceChannelTag.GetHashCode(StringComparison.Ordinal);
        }

        public override bool Equals(IStatisticDescriptor other)
        {
            // The ordinal string comparison matches the ordinal hash in GetHashCode, so equal
            // descriptors hash alike.
            return other is AverageStatisticDescriptor ams && ams.SourceChannelTag == SourceChannelTag;
        }

        protected override IStatisticDescriptor CloneWithSourceChannels(string sourceChannelTag)
        {
            return new AverageStatisticDescriptor(this, sourceChannelTag);
        }

        public override UnitTag GetUnitTag(UnitTag inputUnitTag)
        {
            // An average keeps the input's unit unchanged.
            return inputUnitTag;
        }

        public override ISingleChannelStatisticCalculator<TInputValue> Create<TInputValue>(ITimeRange range, IChannelDataProvider<TInputValue> channel)
        {
            // The range and channel arguments are not used; only the input type decides which
            // calculator is built.
            Type accumulatorType = m_measurementOperatorRepository.GetWidenedType(typeof(TInputValue));
            Type outputType = m_measurementOperatorRepository.GetFloatingPointType(accumulatorType);
            return (IAverageStatisticCalculator<TInputValue>)m_calculatorFactory(typeof(TInputValue), accumulatorType, outputType);
        }
    }
}
