/*
 * Turns an OutingPropertiesBox into an IOutingProperties collection. Each stored property is sent
 * to a converter picked by its PropertyType, and the results are added to a fresh collection from
 * the factory. A property is skipped when it has no converter, converts to null, or is refused by
 * TryAdd. The first and last of these cases are logged, so the result may hold fewer items than
 * the box, or none.
 */
using GalriRa.DataAccess.Documents;
using GalriRa.DataAccess.Documents.Collections;
using GalriRa.Mp4.v5.Boxes;
using GalriRa.Mp4.v5.Telemetry;
using Qualefen.Extensions;
using Qualefen.Logging;
using System;

namespace GalriRa.Mp4.v5.Converters
{
    /// <inheritdoc/>
    public class OutingPropertiesBoxConverter : IBoxOutingPropertiesConverter
    {
        private readonly Func<IOutingProperties> m_outingPropertiesFactory;
        private readonly Lazy<ILogger> m_logger;
        private readonly IBoxOutingPropertyConverterRepository m_boxOutingPropertyConverterRepository;

        /// <summary>
        /// Initializes a new instance of the <see cref="OutingPropertiesBoxConverter"/> class.
        /// </summary>
        public OutingPropertiesBoxConverter(
            Func<IOutingProperties> outingPropertiesFactory,
            IBoxOutingPropertyConverterRepository boxOutingPropertyConverterRepository,
            Lazy<ILogger> logger)
        {
            m_outingPropertiesFactory = outingPropertiesFactory.ThrowIfNull(nameof(outingPropertiesFactory));
            m_logger = logger.ThrowIfNull(nameof(logger));
            m_boxOutingPropertyConverterRepository = boxOutingPropertyConverterRepository.ThrowIfNull(nameof(boxOutingPropertyConverterRepository));
        }

        /// <inheritdoc/>
        public IOutingProperties Convert(OutingPropertiesBox box, ITelemetryDataDefinition telemetryDataDefinition)
        {
            box.ThrowIfNull(nameof(box));
            telemetryDataDefinition.ThrowIfNull(nameof(telemetryDataDefinition));

            // A new collection is made on every call, so results from separate boxes never share
            // state.
            var output = m_outingPropertiesFactory();
            foreach (var property in box.OutingProperties)
            {
                // The lookup uses PropertyType, not Tag, so every property of one type goes
                // through the same converter.
                if (!m_boxOutingPropertyConverterRepository.TryGet(property.PropertyType, out var outingPropertyConverter))
                {
                    m_logger.Value.Log(LogSeverity.Error, $"Outing property with tag {property.Tag} of {property.PropertyType} doesn't have a registered {nameof(IBoxOutingPropertiesConverter)}.", nameof(Convert));
                    continue;
                }

                var result = outingPropertyConverter.Convert(property, telemetryDataDefinition);
                // A null result is dropped without a log entry at this level.
                if (result is null)
                    continue;

                // A refused add is logged, and the remaining properties are still processed.
                if (!output.TryAdd(result))
                {
                    m_logger.Value.Log(LogSeverity.Error, $"Outing property with tag {property.Tag} couldn't be added.", nameof(Convert));
                    continue;
                }
            }
            return output;
        }
    }
}
