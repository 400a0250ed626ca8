/*
 * Descriptor for the maximum of a channel, reusing the shared min-or-max logic with the min flag
 * set to false.
 */
using System;
using GalriRa.Tags.Schema;

namespace GalriRa.AnalysisEngine.Providers.Statistics
{
    public class MaxStatisticDescriptor : MinOrMaxStatisticDescriptor, IMaxStatisticDescriptor
    {
        /// <summary>
        /// Passes false as isMin, so its calculators keep the greatest value.
        /// </summary>
        [Obsolete("This class should be instantiated via AutoFac.")]
        public MaxStatisticDescriptor(string channelTag, MinOrMaxStatisticCalculatorFactory calculatorFactory)
            : base(channelTag, false, calculatorFactory)
        {
        }

        private MaxStatisticDescriptor(MinOrMaxStatisticDescriptor parent, string channelTag)
            : base(parent, channelTag)
        {
        }

        protected override IStatisticDescriptor CloneWithSourceChannels(string sourceChannelTag)
        {
            // Cloning keeps the subclass, so the copy stays a MaxStatisticDescriptor.
            return new MaxStatisticDescriptor(this, sourceChannelTag);
        }
    }
}
