/*
 * Shared base for the min and max descriptors. It holds the isMin flag and the calculator factory
 * and passes both to the factory in Create. It also includes the flag in equality and hashing, so
 * a min and a max on the same channel differ.
 */
using System;
using GalriRa.AnalysisEngine.Providers.Channels;
using GalriRa.Tags.Schema;
using Qualefen.Attributes;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Providers.Statistics
{
    public abstract class MinOrMaxStatisticDescriptor : SingleChannelStatisticDescriptor
    {
        private readonly bool m_isMin;
        private readonly MinOrMaxStatisticCalculatorFactory m_calculatorFactory;

        protected MinOrMaxStatisticDescriptor(string channelTag, bool isMin, MinOrMaxStatisticCalculatorFactory calculatorFactory)
            : base(channelTag)
        {
            m_isMin = isMin;
            m_calculatorFactory = calculatorFactory ?? throw new ArgumentNullException(nameof(calculatorFactory));
        }

        /// <summary>
        /// Clone constructor: takes the flag and factory from the parent, which must not be null
        /// because its fields are read directly.
        /// </summary>
        protected MinOrMaxStatisticDescriptor([ValidatedNotNull] MinOrMaxStatisticDescriptor parent, string channelTag)
            : base(channelTag)
        {
            m_isMin = parent.m_isMin;
            m_calculatorFactory = parent.m_calculatorFactory;
        }

        public override int GetHashCode()
        {
            return typeof(MinOrMaxStatisticDescriptor).GetHashCode() ^
                   m_isMin.GetHashCode() ^ 
                   SourceChannelTag.GetHashCode(StringComparison.Ordinal);
        }

        /// <summary>
        /// Matches any subclass with the same flag and tag, so a MinStatisticDescriptor equals
        /// another MinStatisticDescriptor on the same channel.
        /// </summary>
        public override bool Equals(IStatisticDescriptor other)
        {
            return other is MinOrMaxStatisticDescriptor that && that.m_isMin == m_isMin && that.SourceChannelTag == SourceChannelTag;
        }

        public override UnitTag GetUnitTag(UnitTag inputUnitTag)
        {
            // Min and max keep the input's unit.
            return inputUnitTag;
        }

        public override ISingleChannelStatisticCalculator<TInputValue> Create<TInputValue>(ITimeRange range, IChannelDataProvider<TInputValue> channel)
        {
            return (IMinOrMaxStatisticCalculator<TInputValue>)m_calculatorFactory(typeof(TInputValue), m_isMin);
        }
    }
}
