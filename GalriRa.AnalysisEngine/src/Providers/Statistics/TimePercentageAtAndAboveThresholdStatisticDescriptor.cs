/*
 * Fixes the direction of the threshold time-percentage statistic to at-or-above, so only time with
 * values at or above the threshold counts.
 */
using GalriRa.Tags.Schema;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Providers.Statistics
{
    public class TimePercentageAtAndAboveThresholdStatisticDescriptor : TimePercentageAtAndAboveOrBelowThresholdStatisticDescriptor, ITimePercentageAtAndAboveThresholdStatisticDescriptor
    {
        public TimePercentageAtAndAboveThresholdStatisticDescriptor( string channelTag, (UnitTag, double) threshold, ITimePercentageAtAndAboveOrBelowThresholdStatisticCalculatorFactory calculatorFactory ) : base( channelTag, threshold, true, calculatorFactory )
        {
        }

        /// <summary>
        /// Used by the clone override below to copy this descriptor onto another channel.
        /// </summary>
        private TimePercentageAtAndAboveThresholdStatisticDescriptor( TimePercentageAtAndAboveThresholdStatisticDescriptor parent, string channelTag ) : base( parent, channelTag )
        {
        }

        #region Overrides of StatisticDescriptorBase

        /// <summary>
        /// Returns a copy bound to another source channel that keeps the threshold, the direction
        /// and the calculator factory.
        /// </summary>
        protected override IStatisticDescriptor CloneWithSourceChannels( string sourceChannelTag )
        {
            return new TimePercentageAtAndAboveThresholdStatisticDescriptor( this, sourceChannelTag );
        }
        #endregion
    }
}
