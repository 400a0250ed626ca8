/*
 * Describes a difference statistic over one source channel. It carries the inverse flag that
 * decides the subtraction order and builds a difference calculator through the factory from the
 * input type and that flag.
 */
using System;
using GalriRa.AnalysisEngine.Providers.Channels;
using GalriRa.Tags.Schema;
using Qualefen.Data;
using Qualefen.Extensions;

namespace GalriRa.AnalysisEngine.Providers.Statistics
{
    public class DifferenceStatisticDescriptor : SingleChannelStatisticDescriptor, IDifferenceStatisticDescriptor
    {
        private readonly DifferenceStatisticCalculatorFactory m_calculatorFactory;
        private readonly bool m_inverse;

        public DifferenceStatisticDescriptor(string channelTag, bool inverse, DifferenceStatisticCalculatorFactory calculatorFactory) : base(channelTag)
        {
            m_calculatorFactory = calculatorFactory.ThrowIfNull(nameof(calculatorFactory));
            m_inverse = inverse;
        }

        public override ISingleChannelStatisticCalculator<TInputValue> Create<TInputValue>(ITimeRange range, IChannelDataProvider<TInputValue> channel)
        {
            // The range and channel are not consulted. The factory's result is cast to the
            // difference calculator interface, so it must return one for the given input type.
            return (IDifferenceStatisticCalculator<TInputValue>)m_calculatorFactory.Invoke(typeof(TInputValue), m_inverse);
        }

        /// <summary>
        /// Equality includes m_inverse, so a normal and an inverse difference on the same channel
        /// compare unequal.
        /// </summary>
        public override bool Equals(IStatisticDescriptor other)
        {
            return other is DifferenceStatisticDescriptor that && that.SourceChannelTag == SourceChannelTag && that.m_inverse == m_inverse;
        }

        public override int GetHashCode()
        {
            return typeof(MinOrMaxStatisticDescriptor).GetHashCode() ^ 
                   SourceChannelTag.GetHashCode(StringComparison.Ordinal);
        }

        public override UnitTag GetUnitTag(UnitTag inputUnitTag)
        {
            // A difference has the same unit as its input.
            return inputUnitTag;
        }

        protected override IStatisticDescriptor CloneWithSourceChannels(string sourceChannelTag)
        {
            // The clone keeps the inverse flag and factory and changes only the source channel
            // tag, so it builds calculators the same way.
            return new DifferenceStatisticDescriptor(sourceChannelTag, m_inverse, m_calculatorFactory);
        }
    }
}
