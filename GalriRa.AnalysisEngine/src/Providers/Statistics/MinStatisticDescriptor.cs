/*
 * Descriptor for the minimum of a channel, reusing the shared min-or-max logic with the min flag
 * set to true.
 */
using System;
using GalriRa.Tags.Schema;

namespace GalriRa.AnalysisEngine.Providers.Statistics
{
    public class MinStatisticDescriptor : MinOrMaxStatisticDescriptor, IMinStatisticDescriptor
    {
        /// <summary>
        /// Passes true as isMin, so its calculators keep the smallest value.
        /// </summary>
        [Obsolete("This class should be instantiated via AutoFac.")]
        public MinStatisticDescriptor(string channelTag, MinOrMaxStatisticCalculatorFactory calculatorFactory)
            : base(channelTag, true, calculatorFactory)
        {
        }

        private MinStatisticDescriptor(MinOrMaxStatisticDescriptor parent, string channelTag)
            : base(parent, channelTag)
        {
        }

        protected override IStatisticDescriptor CloneWithSourceChannels(string sourceChannelTag)
        {
            // Cloning keeps the subclass, so the copy stays a MinStatisticDescriptor.
            return new MinStatisticDescriptor(this, sourceChannelTag);
        }
    }
}
