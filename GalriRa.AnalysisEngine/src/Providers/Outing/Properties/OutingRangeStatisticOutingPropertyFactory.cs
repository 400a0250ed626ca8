namespace GalriRa.AnalysisEngine.Providers.Outing.Properties
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using GalriRa.AnalysisEngine.Providers.Statistics;
    using GalriRa.DataAccess;
    using GalriRa.DataAccess.Documents;
    using GalriRa.Tags.Schema;
    using Qualefen;
    using Qualefen.Data;
    using Qualefen.Extensions;
    using Qualefen.Services;

    /// <summary>
    /// Implements a <see cref="CalculatedOutingPropertyFactory"/> that calculates a statistic over the range of a outing.
    /// </summary>
    public abstract class OutingRangeStatisticOutingPropertyFactory : CalculatedOutingPropertyFactory
    {
        private readonly string m_channelTag;
        private readonly QuantityTag m_quantityTag;
        private readonly Func<string, IStatisticDescriptor> m_statisticDescriptorFactory;
        private readonly UnitTag m_siUnitTag;
        private readonly AnalysisEngine.Aliasing.IChannelTagAliaser m_channelTagAliaser;
        private readonly TimeRangeFactory m_timeRangeFactory;
        private readonly IUnitsDatabaseService m_unitsDatabaseService;

        /// <summary>
        /// Initializes a new instance of the <see cref="OutingRangeStatisticOutingPropertyFactory"/> class.
        /// </summary>
        /// <param name="tag">A unique tag that identifies the property being created.</param>
        /// <param name="channelTag">A tag that identifies the measured channel from which to calculate a statistic.</param>
        /// <param name="quantityTag">A tag representing the quantity being measured.</param>
        /// <param name="statisticDescriptorFactory">A factory for generating <see cref="IStatisticDescriptor"/> instances.</param>
        /// <param name="outingPropertyFactory">A factory for generating <see cref="IOutingProperty"/> instances.</param>
        /// <param name="channelTagAliaser">An aliaser for converting known channel tags to their outing-specific aliases.</param>
        /// <param name="timeRangeFactory">A factory for generating <see cref="ITimeRange"/> instances.</param>
        /// <param name="unitsDatabaseService">A service for managing units of measure.</param>
        protected OutingRangeStatisticOutingPropertyFactory(
            string tag,
            string channelTag,
            QuantityTag quantityTag,
            Func<string, IStatisticDescriptor> statisticDescriptorFactory,
            IOutingPropertyFactory outingPropertyFactory,
            AnalysisEngine.Aliasing.IChannelTagAliaser channelTagAliaser,
            TimeRangeFactory timeRangeFactory,
            IUnitsDatabaseService unitsDatabaseService)
            : base(tag, outingPropertyFactory)
        {
            m_channelTag = channelTag.ThrowIfNullOrWhiteSpace(nameof(channelTag));
            m_quantityTag = quantityTag;
            m_statisticDescriptorFactory = statisticDescriptorFactory.ThrowIfNull(nameof(statisticDescriptorFactory));
            m_channelTagAliaser = channelTagAliaser.ThrowIfNull(nameof(channelTagAliaser));
            m_timeRangeFactory = timeRangeFactory.ThrowIfNull(nameof(timeRangeFactory));
            m_unitsDatabaseService = unitsDatabaseService.ThrowIfNull(nameof(unitsDatabaseService));
            m_siUnitTag = unitsDatabaseService.GetSiUnit(quantityTag);
        }

        /// <inheritdoc/>
        public override async Task<IOutingProperty> CreateAsync(IOutingDataProvider outingDataProvider, CancellationToken cancellationToken = default)
        {
            outingDataProvider.ThrowIfNull(nameof(outingDataProvider));
            IOuting outing = outingDataProvider.Outing;

            // find the true tag first before going into current
            string aliasTag = m_channelTagAliaser.GetTagOrAlias(m_channelTag, outing, true);

            // Create the stat descriptor with the true tag
            IStatisticDescriptor descriptor = m_statisticDescriptorFactory(aliasTag);

            // NaN remains the result when no provider exists or the unit conversion fails; unlike
            // the fastest-lap factory, a property is still always returned.
            double statistic = double.NaN;
            IStatisticProvider statisticProvider = await outingDataProvider.LoadStatisticProviderAsync(descriptor, cancellationToken).ConfigureAwait(false);
            if (statisticProvider is not null)
            {
                // The statistic always covers the whole outing, from zero to its duration,
                // independent of any selected range.
                ITimeRange range = m_timeRangeFactory(TimeSpan.Zero, outing.Duration);
                IMeasurement value = await statisticProvider.GetStatisticAsync(range, null, cancellationToken).ConfigureAwait(false);

                // Values are normalised to the quantity's SI unit, looked up once in the
                // constructor, so stored properties compare across outings whatever unit each
                // logger used.
                if (statisticProvider.UnitTag != m_siUnitTag)
                {
                    if (m_unitsDatabaseService.TryConvert(value, statisticProvider.UnitTag, m_siUnitTag) is (true, var converted))
                    {
                        statistic = converted.AsDouble();
                    }
                }
                else
                {
                    statistic = value.AsDouble();
                }
            }

            return this.OutingPropertyFactory.Create(
                this.Tag,
                statistic,
                DataType.Double,
                new DataAccess.OutingPropertyTypeTag("com.qualefen.outingpropertytype.sivalue"),
                m_quantityTag,
                1);
        }
    }
}
