/*
 * Builds an outing from a parsed v5 file. The extractor creates the outing from the outing
 * properties box, the version information, the telemetry definition and the file duration. The
 * channel properties are then converted into a bundle of regular and bit-field channels, and each
 * channel is added to the matching collection on the outing. Channels that the collections refuse
 * are logged as warnings and skipped, so duplicates in the file never abort conversion.
 */
using System.Threading;
using GalriRa.DataAccess.Documents;
using GalriRa.Mp4.v5.Converters;
using GalriRa.Mp4.v5.Telemetry;
using GalriRa.Persistence;
using Qualefen.Attributes;
using Qualefen.Extensions;
using Qualefen.Logging;

namespace GalriRa.Mp4.v5
{
    /// <inheritdoc cref="IGalriRaFileConverter" />
    public class GalriRaFileConverter : IGalriRaFileConverter
    {
        private readonly IChannelPropertiesConverter m_channelPropertiesConverter;
        private readonly IOutingValuesExtractor m_outingValuesExtractor;
        /// <summary>
        /// Because this is Lazy, the logger is only created on first access, which happens when a
        /// duplicate channel is met.
        /// </summary>
        private readonly System.Lazy<ILogger> m_logger;

        /// <summary>
        /// Initializes a new instance of <see cref="GalriRaFileConverter"/>.
        /// </summary>
        /// <param name="channelPropertiesBoxConverter">The channel properties converter.</param>
        /// <param name="outingValuesExtractor">The outing values extractor.</param>
        /// <param name="logger">Autofac wrapper for the logger.</param>
        public GalriRaFileConverter(
            [NotNull] IChannelPropertiesConverter channelPropertiesBoxConverter,
            [NotNull] IOutingValuesExtractor outingValuesExtractor,
            [NotNull] System.Lazy<ILogger> logger)
        {
            m_channelPropertiesConverter = channelPropertiesBoxConverter.ThrowIfNull(nameof(channelPropertiesBoxConverter));
            m_outingValuesExtractor = outingValuesExtractor.ThrowIfNull(nameof(outingValuesExtractor));
            m_logger = logger.ThrowIfNull(nameof(logger))!;
        }
        
        /// <inheritdoc />
        public IOuting Convert(
            IGalriRaV5File file, 
            ITelemetryDataDefinition telemetryDataDefinition,
            CancellationToken cancellationToken = default)
        {
            file.ThrowIfNull(nameof(file));
            telemetryDataDefinition.ThrowIfNull(nameof(telemetryDataDefinition));

            var abox = file.GalriRaBox;
            
            // Extract outing info
            var outing = m_outingValuesExtractor.Extract(abox.OutingPropertiesBox, abox.VersionInformationBox, telemetryDataDefinition, file.Duration);

            // Convert channel properties
            var channelBundle = m_channelPropertiesConverter.Convert(abox.ChannelPropertiesBox.Properties, telemetryDataDefinition);

            foreach (var channel in channelBundle.ChannelCollection)
            {
                // The extraction and conversion calls above take no token, so cancellation can
                // only take effect from this loop onward. It is checked once per channel.
                cancellationToken.ThrowIfCancellationRequested();
                
                // A false return leaves the outing unchanged, and only a warning naming the tag
                // and outing id is written.
                if (!outing.Channels.TryAdd(channel))
                {
                    m_logger.Value.Log(
                        LogSeverity.Warning,
                        $"Attempted to add duplicate channel '{channel.Tag}' for outing '{outing.Id}'.");
                }
            }
            
            foreach (var bitFieldChannel in channelBundle.BitFieldChannelCollection)
            {
                cancellationToken.ThrowIfCancellationRequested();
                
                if (!outing.BitFieldChannels.TryAdd(bitFieldChannel))
                {
                    m_logger.Value.Log(
                        LogSeverity.Warning,
                        $"Attempted to add duplicate bitField channel '{bitFieldChannel.Tag}' for outing '{outing.Id}'.");
                }
            }

            // If cancellation was requested mid-loop, an OperationCanceledException is thrown
            // instead, and the partly filled outing is never returned.
            return outing;
        }
    }
}
