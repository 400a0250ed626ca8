/*
 * Describes a statistic giving the percentage of time one channel spends at or above, or at or
 * below, a threshold. It supplies the output unit, the equality used to match descriptors, and the
 * calculator factory call that binds the threshold to a channel's unit.
 */
using Qualefen.Attributes;
using System;
using GalriRa.AnalysisEngine.Providers.Channels;
using GalriRa.Tags;
using GalriRa.Tags.Schema;
using Qualefen.Data;
using Qualefen.Extensions;

namespace GalriRa.AnalysisEngine.Providers.Statistics
{
    public abstract class TimePercentageAtAndAboveOrBelowThresholdStatisticDescriptor : SingleChannelStatisticDescriptor, ITimePercentageThresholdStatisticDescriptor
    {
        private static readonly UnitTag s_unitTag = UnitTags.Percent;

        private readonly (UnitTag, double)                                  m_threshold;
        private readonly bool                                               m_isAtOrAboveThreshold;
        private readonly ITimePercentageAtAndAboveOrBelowThresholdStatisticCalculatorFactory   m_calculatorFactory;

        protected TimePercentageAtAndAboveOrBelowThresholdStatisticDescriptor( string channelTag, (UnitTag, double) threshold, bool isAtOrAboveThreshold, ITimePercentageAtAndAboveOrBelowThresholdStatisticCalculatorFactory calculatorFactory ) : base( channelTag )
        {
            m_threshold             = threshold;
            m_isAtOrAboveThreshold  = isAtOrAboveThreshold;
            m_calculatorFactory     = calculatorFactory.ThrowIfNull( nameof( calculatorFactory ) );
        }

        /// <summary>
        /// Copies threshold, direction and factory from parent while pointing at another source
        /// channel.
        /// </summary>
        protected TimePercentageAtAndAboveOrBelowThresholdStatisticDescriptor( [ValidatedNotNull] TimePercentageAtAndAboveOrBelowThresholdStatisticDescriptor parent, string channelTag )
            : base( channelTag )
        {
            m_threshold             = parent.m_threshold;
            m_isAtOrAboveThreshold  = parent.m_isAtOrAboveThreshold;
            m_calculatorFactory     = parent.m_calculatorFactory;
        }

        #region Overrides of ObjectEx<IStatisticDescriptor>

        /// <summary>
        /// Hashes with the abstract base type rather than the concrete subclass, so the at-or-above
        /// and at-or-below forms differ only through the direction flag; the calculator factory
        /// takes no part.
        /// </summary>
        public override int GetHashCode()
        {
            return typeof( TimePercentageAtAndAboveOrBelowThresholdStatisticDescriptor ).GetHashCode() ^ m_threshold.GetHashCode() ^ m_isAtOrAboveThreshold.GetHashCode() ^ SourceChannelTag.GetHashCode( StringComparison.Ordinal );
        }

        /// <summary>
        /// Equal when threshold unit, threshold number, direction and source channel tag all match;
        /// the channel tags are compared ordinally, as in GetHashCode.
        /// </summary>
        public override bool Equals( IStatisticDescriptor other )
        {
            if ( other is TimePercentageAtAndAboveOrBelowThresholdStatisticDescriptor o )
            {
                var (unitTag, threshold) = o.m_threshold;
                if ( unitTag == m_threshold.Item1 && threshold == m_threshold.Item2 && o.m_isAtOrAboveThreshold == m_isAtOrAboveThreshold )
                {
                    return o.SourceChannelTag == SourceChannelTag;
                }
            }

            return false;
        }

        #endregion

        /// <summary>
        /// The result is always a percentage, whatever the input unit.
        /// </summary>
        public override UnitTag GetUnitTag( UnitTag inputUnitTag )
        {
            return s_unitTag;
        }

        /// <summary>
        /// range is not used; the channel's unit is passed so the calculator converts the threshold
        /// into it.
        /// </summary>
        public override ISingleChannelStatisticCalculator<TInputValue> Create<TInputValue>( ITimeRange range, IChannelDataProvider<TInputValue> channel )
        {
            return m_calculatorFactory.Create<TInputValue>( channel.ThrowIfNull( nameof( channel ) ).UnitTag, m_threshold, m_isAtOrAboveThreshold );
        }
    }
}
