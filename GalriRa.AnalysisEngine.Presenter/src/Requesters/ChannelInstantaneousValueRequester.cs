/*
 * Serves one channel's value at the outing span's cursor, converted into a requested unit, to
 * ValueChanged subscribers. It also passes the channel's raw data queries straight through. The
 * base classes re-run RequestNewValueAsync when the cursor moves or the provider is invalidated.
 */
using GalriRa.AnalysisEngine.Providers.Channels;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.Tags.Schema;
using Qualefen;
using Qualefen.Data;
using Qualefen.Services;
using Qualefen.Threading;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.AnalysisEngine.Presenter.Requesters
{
    public class ChannelInstantaneousValueRequester
        : ChannelInstantaneousValueRequesterBase<IChannelDataProvider, IMeasurement>,
        IChannelValueRequester
    {
        private readonly bool m_requiresUnitConversion;

        public ChannelInstantaneousValueRequester
        (
            IChannelDataProvider channelDataProvider,
            IOutingDataSpan outingDataSpan,
            UnitTag unitTag,
            IUnitsDatabaseService unitsDatabaseService,
            ITaskRunner taskRunner,
            Func<ICancellationSynchronizer> cancellationSynchronizerFactory
        )
            : base
            (
                channelDataProvider,
                outingDataSpan,
                unitsDatabaseService,
                taskRunner,
                cancellationSynchronizerFactory
            )
        {
            // The requested unit is checked against the quantity built from the channel's own
            // unit; a unit from another quantity throws NotSupportedException before UnitTag is
            // set.
            var quantityTag = new QuantityTag(channelDataProvider.UnitTag);
            var isValidUnit = unitsDatabaseService.IsValidUnit(quantityTag, unitTag);

            if (!isValidUnit)
            {
                throw new NotSupportedException($"Unit '{unitTag}' is not a valid unit for quantity '{quantityTag}'.");
            }

            UnitTag = unitTag;
            // When the units are equal, every request skips TryConvert.
            m_requiresUnitConversion = unitTag != channelDataProvider.UnitTag;
        }

        public string Tag => ChannelDataProvider.Tag;

        /// <summary>
        /// This and the next two pass-throughs return data in the channel's own unit; only
        /// RequestNewValueAsync converts into UnitTag.
        /// </summary>
        public IAsyncEnumerable<(TimeSpan time, IMeasurement measurement)>
        GetData(CancellationToken cancellationToken)
        {
            return ChannelDataProvider.GetData(cancellationToken);
        }

        public ValueTask<IMeasurement> GetValueAtAsync(TimeSpan time, CancellationToken cancellationToken)
        {
            return ChannelDataProvider.GetValueAtAsync(time, cancellationToken);
        }

        public IAsyncEnumerable<(TimeSpan time, IMeasurement measurement)>
        GetDataInRangeAsync(ITimeRange range, CancellationToken cancellationToken)
        {
            return ChannelDataProvider.GetDataInRangeAsync(range, cancellationToken);
        }

        protected override async Task<IMeasurement?> RequestNewValueAsync
        (
            CancellationToken cancellationToken
        )
        {
            var measurement = await ChannelDataProvider.GetValueAtAsync(OutingDataSpan.Cursor, cancellationToken)
                .ConfigureAwait(false);

            // A measurement with no boxed value is returned as is. When TryConvert fails, the
            // original measurement is returned, so a subscriber may receive the channel's unit
            // instead of UnitTag.
            if (m_requiresUnitConversion && measurement.BoxedValue != null)
            {
                var (success, convertedMeasurement) = UnitsDatabaseService.TryConvert(
                    measurement,
                    ChannelDataProvider.UnitTag,
                    UnitTag);

                if (success)
                {
                    measurement = convertedMeasurement;
                }
            }

            return measurement;
        }
    }
}
