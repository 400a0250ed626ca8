using System;
using System.Collections.Generic;
using GalriRa.DataAccess.Documents;
using GalriRa.Mp4.v5.Telemetry;
using Qualefen.Extensions;
using Qualefen.Logging;

namespace GalriRa.Mp4.v5.Converters
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ChannelPropertiesConverter"/> class.
    /// </summary>
    /// <param name="numericCalibrationDefinitionConverter">The numeric calibration definition converter.</param>
    /// <param name="bitFieldCalibrationDefinitionConverter">The bit field calibration definition converter.</param>
    /// <param name="logger">The logger.</param>
    public class ChannelPropertiesConverter(
        INumericCalibrationDefinitionConverter numericCalibrationDefinitionConverter,
        IBitFieldCalibrationDefinitionConverter bitFieldCalibrationDefinitionConverter,
        Lazy<ILogger> logger) : IChannelPropertiesConverter
    {
        /// <summary>
        /// Converts channels whose calibration is numeric.
        /// </summary>
        private readonly INumericCalibrationDefinitionConverter m_numericCalibrationDefinitionConverter =
            numericCalibrationDefinitionConverter.ThrowIfNull(nameof(numericCalibrationDefinitionConverter));

        /// <summary>
        /// Converts bit field calibrations into a channel paired with a bit field channel.
        /// </summary>
        private readonly IBitFieldCalibrationDefinitionConverter m_bitFieldCalibrationDefinitionConverter =
            bitFieldCalibrationDefinitionConverter.ThrowIfNull(nameof(bitFieldCalibrationDefinitionConverter));

        /// <summary>
        /// The logger is resolved on first use, so it is only created once a warning is written.
        /// </summary>
        private readonly Lazy<ILogger> m_logger =
            logger.ThrowIfNull(nameof(logger));

        /// <summary>
        /// Converts a given collection of <see cref="IChannelProperties" />
        /// into an equivalent collection of <see cref="IChannel" />.
        /// Some <see cref="IChannelProperties" /> produce additional
        /// <see cref="IChannel" />s, e.g. bit fields.
        /// </summary>
        /// <param name="channelPropertiesCollection">
        /// The <see cref="IChannelProperties" />
        /// collection to be converted.
        /// </param>
        /// <param name="telemetryDataDefinition">
        /// The telemetry data definition
        /// associated with the outing.
        /// </param>
        /// <returns>
        /// A collection of <see cref="IChannel" />s that have
        /// been converted from <see cref="IChannelProperties"/>.
        /// </returns>
        public ChannelCollectionBundle Convert(
            IEnumerable<IChannelProperties> channelPropertiesCollection,
            ITelemetryDataDefinition telemetryDataDefinition)
        {
            channelPropertiesCollection.ThrowIfNull(nameof(channelPropertiesCollection));
            telemetryDataDefinition.ThrowIfNull(nameof(telemetryDataDefinition));

            // Lazy allocate collections.
            List<IChannel> channelCollection = default;
            // Both lists stay null until a first item is added; empty arrays are returned in their
            // place.
            List<IBitFieldChannel> bitFieldChannelCollection = default;

            foreach (IChannelProperties channelProperties in channelPropertiesCollection)
            {
                // The runtime type of the calibration picks the converter; a null calibration
                // falls to the default case and is logged.
                switch (channelProperties.Calibration)
                {
                    case INumericCalibrationDefinition numericCalibrationDefinition:
                    {
                        IChannel channel = m_numericCalibrationDefinitionConverter.Convert(
                            channelProperties,
                            telemetryDataDefinition);

                        // A null result drops the channel without logging; only invalid
                        // calibrations are logged.
                        if (channel == default)
                        {
                            continue;
                        }

                        channelCollection ??= [];

                        channelCollection.Add(channel);
                        break;
                    }
                    case IBitFieldCalibrationDefinition bitFieldCalibrationDefinition:
                    {
                        // Create the channels.
                        (IChannel channel, IBitFieldChannel bitFieldChannel) = m_bitFieldCalibrationDefinitionConverter.Convert(
                            channelProperties,
                            telemetryDataDefinition);

                        // Both parts must exist; if either is null neither is added, which keeps
                        // the two collections consistent.
                        if (channel == default ||
                            bitFieldChannel == default)
                        {
                            continue;
                        }

                        channelCollection ??= [];

                        channelCollection.Add(channel);

                        bitFieldChannelCollection ??= [];

                        bitFieldChannelCollection.Add(bitFieldChannel);
                        break;
                    }
                    default:
                    {
                        // The channel is skipped and conversion goes on with the rest of the
                        // collection.
                        m_logger.Value.Log(
                                LogSeverity.Warning,
                                $"Channel property with tag: {channelProperties.Tag}, could not be converted as the calibration definition was not valid.",
                                "Convert");
                        break;
                    }
                }
            }

            // Never returns null collections; with no convertible channels both are empty arrays.
            return new ChannelCollectionBundle
            {
                ChannelCollection = channelCollection ?? (IEnumerable<IChannel>)Array.Empty<IChannel>(),
                BitFieldChannelCollection = bitFieldChannelCollection ?? (IEnumerable<IBitFieldChannel>)Array.Empty<IBitFieldChannel>(),
            };
        }
    }
}
