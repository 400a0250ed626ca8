namespace GalriRa.AnalysisEngine.Providers.Outing.Properties
{
    using GalriRa.AnalysisEngine.Providers.Statistics;
    using GalriRa.DataAccess.Documents;
    using GalriRa.Tags;
    using Qualefen.Data;
    using Qualefen.Extensions;
    using Qualefen.Services;

    /// <summary>
    /// Implements a <see cref="CalculatedOutingPropertyFactory"/> for generating the property that represents the MAXIMUM SPEED across the entire outing.
    /// </summary>
    public class MaxSpeedOutingPropertyFactory : OutingRangeStatisticOutingPropertyFactory
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MaxSpeedOutingPropertyFactory"/> class.
        /// </summary>
        /// <param name="outingPropertyFactory">An outing property factory.</param>
        /// <param name="channelTagAliaser">An aliaser for converting known channel tags to their outing-specific aliases.</param>
        /// <param name="timeRangeFactory">A factory for generating <see cref="ITimeRange"/> instances.</param>
        /// <param name="unitsDatabaseService">A service for managing units of measure.</param>
        /// <param name="maxStatisticDescriptorFactory">A factory for generating <see cref="IMaxStatisticDescriptor"/> instances.</param>
        public MaxSpeedOutingPropertyFactory(
            IOutingPropertyFactory outingPropertyFactory,
            AnalysisEngine.Aliasing.IChannelTagAliaser channelTagAliaser,
            TimeRangeFactory timeRangeFactory,
            IUnitsDatabaseService unitsDatabaseService,
            MaxStatisticDescriptorFactory maxStatisticDescriptorFactory)
            : base(
                "com.qualefen.outingproperty.stat.maximumspeed",
                ChannelTags.Speed.Value,
                QuantityTags.Velocity,
                aliasedTag => maxStatisticDescriptorFactory(aliasedTag),
                outingPropertyFactory,
                channelTagAliaser,
                timeRangeFactory,
                unitsDatabaseService)
        {
        }
    }
}
