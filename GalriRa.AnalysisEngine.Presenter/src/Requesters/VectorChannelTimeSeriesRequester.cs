using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Providers.Channels;
using GalriRa.Tags.Schema;
using Qualefen;
using Qualefen.Data;
using Qualefen.Logging;
using Qualefen.Services;
using Qualefen.Threading;

namespace GalriRa.AnalysisEngine.Presenter.Requesters
{
    /// <summary>
    /// Represents an object which can request a <see cref="ITimeSeries{IVectorMeasurement}"/> on a <see cref="VectorChannel"/>'s behalf
    /// </summary>
    public class VectorChannelTimeSeriesRequester : OutingValueRequester<ITimeSeries<IVectorMeasurement>>, IChannelTimeSeriesRequester<IVectorMeasurement>
    {
        /// <summary>
        /// Initializes a new instance of <see cref="VectorChannelTimeSeriesRequester"/>.
        /// </summary>
        /// <param name="targetRange">The time range to request data for.</param>
        /// <param name="dataProvider">The <see cref="IVectorChannelDataProvider"/> instance capable of acquiring the requested data.</param>
        /// <param name="interval">The interval at which the data will be produced.</param>
        /// <param name="timeSeriesFactory">The factory to use for producing instances of <see cref="ITimeSeries{IVectorMeasurement}"/>.</param>
        /// <param name="vectorChannelUnitsConfiguration">Indicates what units the vector measurement will be represented in.</param>
        /// <param name="logger">The logging interface.</param>
        /// <param name="unitsDatabaseService">The units database service from which conversion information can be acquired.</param>
        /// <param name="channelDataConfigurationFactory">The factory to use for interrogating conversion factors.</param>
        /// <param name="taskRunner">The <see cref="ITaskRunner"/> to use for running asynchronous work.</param>
        /// <param name="cancellationSynchronizerFactory">The factory to use for creating a new instance of <see cref="ICancellationSynchronizer"/>.</param>
        [Obsolete("Instantiate via Autofac instead")]
        public VectorChannelTimeSeriesRequester(INotifiableValue<ITimeRange> targetRange, IVectorChannelDataProvider dataProvider, TimeSpan interval, TimeSeriesFactory<IVectorMeasurement> timeSeriesFactory, IVectorChannelUnitsConfiguration vectorChannelUnitsConfiguration, ILogger logger, IUnitsDatabaseService unitsDatabaseService, ChannelDataConfigurationFactory channelDataConfigurationFactory, ITaskRunner taskRunner, Func<ICancellationSynchronizer> cancellationSynchronizerFactory)
            : base(unitsDatabaseService, taskRunner, cancellationSynchronizerFactory)
        {
            // A null range fails here instead of at the first value change, which would otherwise
            // fail inside an async void handler.
            m_targetRange = targetRange ?? throw new ArgumentNullException(nameof(targetRange));
            m_dataProvider = dataProvider ?? throw new ArgumentNullException(nameof(dataProvider));
            m_timeSeriesFactory = timeSeriesFactory ?? throw new ArgumentNullException(nameof(timeSeriesFactory));
            m_logger = logger ?? throw new ArgumentNullException(nameof(logger));

            if (vectorChannelUnitsConfiguration == null)
                throw new ArgumentNullException(nameof(vectorChannelUnitsConfiguration));
            if (channelDataConfigurationFactory == null)
                throw new ArgumentNullException(nameof(channelDataConfigurationFactory));

            // Only zero is rejected, so a negative interval still reaches the data provider
            // unchanged.
            if (interval == TimeSpan.Zero)
                throw new ArgumentOutOfRangeException(nameof(interval), "Must be greater than 0.");

            m_interval = interval;

            // Get ready to convert measurements...
            foreach (var provider in dataProvider.Components)
            {
                // Each component is keyed by its aliased tag in the units configuration; a
                // component with no entry there makes the indexer throw, so construction fails.
                var configuration = channelDataConfigurationFactory(provider.Tag, provider.Tag, provider.Interval, provider.InterpolationMode, provider.UnitTag, vectorChannelUnitsConfiguration.AliasedChannelTagsWithUnitTags[provider.AliasedTag]);
                // Add throws on a duplicate key, so two components with the same Tag fail
                // construction rather than one configuration silently replacing the other.
                m_channelConfigurations.Add(provider.Tag, configuration);
                // One flag for all components lets ConvertMeasurement skip the conversion call
                // when no component needs one.
                m_requiresAnyConversions |= configuration.RequiresConversion;
            }

            // Subscribed last, so a change to the range cannot trigger an update before the
            // configurations are built.
            m_targetRange.ValueChanged += m_targetRange_ValueChanged;
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            // The flag makes repeated disposal unsubscribe only once; base disposal still runs on
            // every call.
            if (!m_isDisposed && disposing)
            {
                m_isDisposed = true;
                m_targetRange.ValueChanged -= m_targetRange_ValueChanged;
            }

            base.Dispose(disposing);
        }

        #region Properties

        /// <inheritdoc />
        public string Tag => m_dataProvider.Tag;

        #endregion

        #region Event Handling

        /// <summary>
        /// An async void handler lets the event source return without waiting; any exception from
        /// the update is raised on the captured context instead of reaching the caller.
        /// </summary>
        private async void m_targetRange_ValueChanged(object sender, ValueChangedEventArgs<ITimeRange> eventArgs)
        {
            await TriggerUpdateAsync().ConfigureAwait(false);
        }

        #endregion

        #region IOutingValueRequester<ITimeSeries<IVectorMeasurement>> Implementation

        /// <inheritdoc />
        protected override async Task<ITimeSeries<IVectorMeasurement>> RequestNewValueAsync(CancellationToken cancellationToken)
        {
            // Read once so the same range is used for both the query and the time series, even if
            // the value changes mid-request.
            ITimeRange range = m_targetRange.Value;
            if (range != null)
            {
                // The fetch and the per-value conversion run through the task runner, not on the
                // caller's thread.
                return await TaskRunner.RunAsync(async () =>
                {
                    IList<(TimeSpan, IVectorMeasurement)> values = await m_dataProvider.GetValuesInRangeAsync(range, m_interval, cancellationToken)
                        .Select(value => (value.Item1, ConvertMeasurement(value.Item2)))
                        .ToListAsync(cancellationToken)
                        .ConfigureAwait(false);
                    return m_timeSeriesFactory(range, values);
                }, cancellationToken).ConfigureAwait(false);
            }

            // With no target range, null is returned instead of an empty series.
            return null;
        }

        private IVectorMeasurement ConvertMeasurement(IVectorMeasurement measurement)
        {
            // When no component needs converting, the measurement is returned unchanged.
            if (m_requiresAnyConversions)
            {
                (IReadOnlyDictionary<string, bool> conversionResults, measurement) = UnitsDatabaseService.TryConvert(measurement, m_channelConfigurations);

                // Failed components are only logged; the measurement TryConvert returned is still
                // used for that sample.
                foreach (var channelConversionResult in conversionResults.Where(c => !c.Value))
                {
                    // The failed key is used to look up the configuration, so it must be one of
                    // the component tags registered in the constructor.
                    m_logger.Log(LogSeverity.Error, $"Failed to convert '{channelConversionResult.Key}' from '{m_channelConfigurations[channelConversionResult.Key].UnitTag}' to '{m_channelConfigurations[channelConversionResult.Key].ConvertedUnitTag}' in '{new QuantityTag(m_channelConfigurations[channelConversionResult.Key].UnitTag)}'");
                }
            }

            return measurement;
        }

        #endregion

        private readonly bool m_requiresAnyConversions;

        private readonly INotifiableValue<ITimeRange> m_targetRange;

        private readonly IVectorChannelDataProvider m_dataProvider;

        private readonly TimeSeriesFactory<IVectorMeasurement> m_timeSeriesFactory;

        private readonly ILogger m_logger;

        private readonly Dictionary<string, IChannelDataConfiguration> m_channelConfigurations = new Dictionary<string, IChannelDataConfiguration>();

        private readonly TimeSpan m_interval;

        private bool m_isDisposed;
    }
}
