/*
 * Builds one numeric channel from a channel's properties and the telemetry data definition. The
 * calibration supplies the raw and calibrated data types, gain and offset. The unit is the SI unit
 * of the channel's quantity tag, the interval comes from the first rate table listing the
 * channel's Id, and the interpolation mode comes from a repository. Every failure after the
 * argument checks is logged and returns null instead of throwing, so callers must handle a null
 * channel.
 */
using GalriRa.DataAccess.Documents;
using GalriRa.Mp4.v5.Data;
using GalriRa.Mp4.v5.Telemetry;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Logging;
using Qualefen.Services;
using System;

namespace GalriRa.Mp4.v5.Converters
{
    /// <inheritdoc/>
    public class NumericCalibrationDefinitionConverter : INumericCalibrationDefinitionConverter
    {
        private readonly ChannelFactory m_channelFactory;
        private readonly IChannelInterpolationModeRepository m_channelInterpolationModeRepository;
        private readonly IUnitsDatabaseService m_unitsDatabaseService;
        /// <summary>
        /// Kept lazy, so the logger's Value is only read on the error paths of Convert.
        /// </summary>
        private readonly Lazy<ILogger> m_logger;

        /// <summary>
        /// Initializes a new instance of the <see cref="NumericCalibrationDefinitionConverter"/> class.
        /// </summary>
        public NumericCalibrationDefinitionConverter(
            ChannelFactory channelFactory,
            IChannelInterpolationModeRepository channelInterpolationModeRepository,
            IUnitsDatabaseService unitsDatabaseService,
            Lazy<ILogger> logger)
        {
            m_channelFactory = channelFactory.ThrowIfNull(nameof(channelFactory));
            m_channelInterpolationModeRepository = channelInterpolationModeRepository.ThrowIfNull(nameof(channelInterpolationModeRepository));
            m_unitsDatabaseService = unitsDatabaseService.ThrowIfNull(nameof(unitsDatabaseService));
            m_logger = logger.ThrowIfNull(nameof(logger));
        }

        /// <inheritdoc/>
        public IChannel Convert(IChannelProperties channelProperties, ITelemetryDataDefinition telemetryDataDefinition)
        {
            channelProperties.ThrowIfNull(nameof(channelProperties));
            telemetryDataDefinition.ThrowIfNull(nameof(telemetryDataDefinition));

            // Only numeric calibrations are handled here; any other calibration type, or a null
            // one, fails the pattern match and gives a logged null result.
            if (!(channelProperties.Calibration is INumericCalibrationDefinition numericCalibration))
            {
                m_logger.Value.Log(LogSeverity.Error, $"{nameof(channelProperties)} was not the expected type: {typeof(INumericCalibrationDefinition)}", nameof(Convert));
                return null;
            }

            var quantityTag = channelProperties.GetQuantityTag(telemetryDataDefinition);
            var unitTag = Tags.UnitTags.None;
            // Only NotSupportedException from GetSiUnit is turned into a logged null; any other
            // exception propagates to the caller. unitTag starts as None but is never returned in
            // that state.
            try
            {
                unitTag = m_unitsDatabaseService.GetSiUnit(quantityTag);
            }
            catch(NotSupportedException)
            {
                m_logger.Value.Log(LogSeverity.Error, $"Unable to create UnitTag for the QuantityTag:{quantityTag}", nameof(Convert));
                return null;
            }

            // then find the corresponding rate table interval, to calculate the channel's correct interval
            var interval = TimeSpan.Zero;
            // Tables are searched in the enumeration order of the RateTables dictionary, and the
            // first table that holds the channel Id wins. A later table with the same Id is
            // ignored.
            foreach (var rateTable in telemetryDataDefinition.RateTables.Values)
            {
                if (rateTable.ChannelIntervals.TryGetValue(channelProperties.Id, out interval))
                    break;
            }

            // A zero interval means "not found". TryGetValue resets interval to its default on
            // each miss, so after three misses interval is zero. A table that maps the Id to a
            // zero interval is rejected the same way.
            if (interval == TimeSpan.Zero)
            {
                m_logger.Value.Log(LogSeverity.Error, $"Channel property: {channelProperties.Id}, had no corresponding interval in the rate tables.", nameof(Convert));
                return null;
            }

            // Tags with no registered mode fall back to Linear interpolation.
            if (!m_channelInterpolationModeRepository.TryGet(channelProperties.Tag, out var channelInterpolationMode))
                channelInterpolationMode = InterpolationMode.Linear;

            // Every channel built here is typed as Raw, whatever its tag.
            return m_channelFactory.Invoke(
                tag: channelProperties.Tag,
                rawDataType: numericCalibration.RawDataType.ToDataType(),
                calibratedDataType: numericCalibration.CalibratedDataType.ToDataType(),
                gain: numericCalibration.Gain,
                offset: numericCalibration.Offset,
                channelType: DataAccess.ChannelType.Raw,
                unitTag: unitTag,
                interval: interval,
                interpolationMode: channelInterpolationMode);
        }
    }
}
