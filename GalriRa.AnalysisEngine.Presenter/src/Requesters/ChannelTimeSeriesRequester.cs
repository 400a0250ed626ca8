/*
 * Builds a time series of one channel's measurements over a target time range, in a requested
 * unit. It republishes the series whenever the range value changes or the channel provider is
 * invalidated. A request reads the current range once and samples the provider over it at an
 * interval derived from the range's duration. It then converts each sample and wraps the list with
 * the injected factory.
 */
using GalriRa.AnalysisEngine.Providers.Channels;
using GalriRa.Tags.Schema;
using Qualefen;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Services;
using Qualefen.Threading;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.AnalysisEngine.Presenter.Requesters
{
    public class ChannelTimeSeriesRequester
        : ChannelValueRequesterBase<IChannelDataProvider, ITimeSeries<IMeasurement>>,
        IChannelTimeSeriesRequester<IMeasurement>
    {
        private readonly INotifiableValue<ITimeRange> m_targetRange;
        private readonly TimeSeriesFactory<IMeasurement> m_timeSeriesFactory;
        /// <summary>
        /// Called with the range's duration on each request; its result is the sampling interval
        /// passed to GetValuesInRangeAsync.
        /// </summary>
        private readonly Func<TimeSpan, TimeSpan> m_intervalCalculator;
        /// <summary>
        /// Used by ConvertMeasurement as the conversion target, in place of the base UnitTag that
        /// TryPerformConversion would use.
        /// </summary>
        private readonly UnitTag m_targetUnitTag;
        private readonly bool m_requiresUnitConversion;
        private bool m_isDisposed;

        public ChannelTimeSeriesRequester
        (
            INotifiableValue<ITimeRange> targetRange,
            IChannelDataProvider dataProvider,
            Func<TimeSpan, TimeSpan> intervalCalculator,
            TimeSeriesFactory<IMeasurement> timeSeriesFactory,
            UnitTag unitTag,
            IUnitsDatabaseService unitsDatabaseService,
            ITaskRunner taskRunner,
            Func<ICancellationSynchronizer> cancellationSynchronizerFactory
        )
            : base(
                dataProvider,
                unitsDatabaseService,
                taskRunner,
                cancellationSynchronizerFactory)
        {
            m_targetRange = targetRange.ThrowIfNull(nameof(targetRange));
            m_timeSeriesFactory = timeSeriesFactory.ThrowIfNull(nameof(timeSeriesFactory));
            m_intervalCalculator = intervalCalculator.ThrowIfNull(nameof(intervalCalculator));
            m_targetUnitTag = unitTag;
            // Equal units make ConvertMeasurement return every sample untouched.
            m_requiresUnitConversion = unitTag != dataProvider.UnitTag;

            m_targetRange.ValueChanged += m_targetRange_ValueChanged;
        }

        protected override void Dispose(bool disposing)
        {
            if (!m_isDisposed && disposing)
            {
                m_isDisposed = true;

                // Unsubscribing once here stops range changes from triggering updates after
                // disposal; the provider's Invalidated handler is removed by the base.
                m_targetRange.ValueChanged -= m_targetRange_ValueChanged;
            }

            base.Dispose(disposing);
        }

        public string Tag => ChannelDataProvider.Tag;

        private async void m_targetRange_ValueChanged
        (
            object sender,
            ValueChangedEventArgs<ITimeRange> eventArgs
        )
        {
            await TriggerUpdateAsync().ConfigureAwait(false);
        }

        protected override async Task<ITimeSeries<IMeasurement>?> RequestNewValueAsync
        (
            CancellationToken cancellationToken
        )
        {
            // The range is read once, so a change arriving mid-request only affects the next
            // update that the change triggers.
            var range = m_targetRange.Value;
            ITimeSeries<IMeasurement>? timeSeries = null;

            // With no range set, the result is null, and that null is still stored in Value and
            // published to subscribers.
            if (range != null)
            {
                // The fetch and conversion run through TaskRunner with the update's token, which
                // is also passed to the provider and to ToListAsync.
                timeSeries = await TaskRunner.RunAsync(async () =>
                    {
                        // Despite the variable's name, this is the sampling interval computed from
                        // the range's duration, not the range length itself.
                        var duration = m_intervalCalculator(range.Duration);
                        var list = await ChannelDataProvider.GetValuesInRangeAsync(
                            range,
                            duration,
                            cancellationToken)
                            .Select(value => (value.Time, ConvertMeasurement(value.Value)))
                            .ToListAsync(cancellationToken)
                            .ConfigureAwait(false);

                        // The factory receives the same range that was sampled, paired with the
                        // converted samples in provider order.
                        return m_timeSeriesFactory(range, list);
                    },
                    cancellationToken).ConfigureAwait(false);
            }

            return timeSeries;
        }

        private IMeasurement ConvertMeasurement(IMeasurement measurement)
        {
            // Null measurements and those without a boxed value pass through unchanged, and so
            // does any measurement whose conversion fails.
            if (m_requiresUnitConversion && measurement?.BoxedValue != null)
            {
                var (success, convertedMeasurement) = UnitsDatabaseService.TryConvert(
                    measurement,
                    ChannelDataProvider.UnitTag,
                    m_targetUnitTag);

                if (success)
                {
                    measurement = convertedMeasurement;
                }
            }

            return measurement;
        }
    }
}
