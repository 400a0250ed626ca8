/*
 * Builds channel properties from a serialized document and writes them back. Reading validates the
 * tag and quantity tag, then resolves a numeric quantity id from a caller-owned dictionary that it
 * extends as new tags appear. It looks up the channel's raw data type by id, then translates the
 * calibration with that raw type. All three steps run before the factory is invoked. Writing asks
 * the properties object for its quantity tag through the parent definition and delegates the
 * calibration back to the calibration translator.
 */
using GalriRa.Mp4.v5.Telemetry;

namespace GalriRa.Mp4.v5.TelemetrySerializationDocuments.Translators
{
    using System;
    using System.Collections.Generic;

    using QuantityTag = Tags.Schema.QuantityTag;

    /// <summary>Provides methods for translation of <see cref="IChannelProperties{T}"/> to and from the serialization document</summary>
    public class ChannelPropertiesTranslator : IChannelPropertiesTranslator
    {
        /// <summary>
        /// Delegate that creates the properties from id, tag, quantity id and calibration.
        /// </summary>
        private readonly ChannelPropertiesFactory m_channelPropertiesFactory;
        /// <summary>
        /// Dispatches calibration documents by type and needs the channel's raw data type when
        /// reading.
        /// </summary>
        private readonly ICalibrationDefinitionTranslator m_calibrationDefinitionTranslator;
        /// <summary>Initializes a new ChannelPropertiesTranslator instance</summary>
        public ChannelPropertiesTranslator(ChannelPropertiesFactory channelPropertiesFactory, ICalibrationDefinitionTranslator calibrationDefinitionTranslator)
        {
            m_channelPropertiesFactory = channelPropertiesFactory ?? throw new ArgumentNullException(nameof(channelPropertiesFactory));
            m_calibrationDefinitionTranslator = calibrationDefinitionTranslator ?? throw new ArgumentNullException(nameof(calibrationDefinitionTranslator));
        }
        /// <summary>Translates an <see cref="IChannelProperties"/> from its serialization representation</summary>
        /// <param name="serializationDocument">The serialization document to translate from</param>
        /// <param name="rawDataTypes">The serialized raw data types mapped from id</param>
        /// <param name="quantityIds">The quantity identifiers mapped from quantity tag</param>
        /// <returns>The translated <see cref="IChannelProperties"/></returns>
        public IChannelProperties TranslateFrom(ChannelProperties serializationDocument, IReadOnlyDictionary<ushort, NumericDataType> rawDataTypes, IDictionary<QuantityTag, ushort> quantityIds)
        {
            // All three inputs are required; the two dictionaries are shared state supplied by the
            // caller across calls.
            if (serializationDocument == null)
                throw new ArgumentNullException(nameof(serializationDocument));
            if (rawDataTypes == null)
                throw new ArgumentNullException(nameof(rawDataTypes));
            if (quantityIds == null)
                throw new ArgumentNullException(nameof(quantityIds));
            var tag = serializationDocument.Tag;
            if (string.IsNullOrWhiteSpace(tag))
                throw new TelemetryDataDefinitionException("Tag must be valid.");
            // Checked before a QuantityTag is built from the string.
            if (string.IsNullOrWhiteSpace(serializationDocument.QuantityTag))
                throw new TelemetryDataDefinitionException("QuantityTag must be valid.");
            var quantityTag = new QuantityTag(serializationDocument.QuantityTag);
            // quantityIds is shared across calls. A tag seen for the first time gets the current
            // count as its id. For example, a dictionary holding 3 tags assigns id 3 to a new tag,
            // so ids stay dense when only this method adds to it.
            if (!quantityIds.TryGetValue(quantityTag, out var quantityId))
            {
                var count = quantityIds.Count;
                // With 65535 tags already present, the new tag gets 65535, which still fits. With
                // 65536 tags the ushort range is exhausted and this throws.
                if (count > ushort.MaxValue)
                    throw new TelemetryDataDefinitionException("There are too many different QuantityTags.");
                quantityId = (ushort)count;
                // The new tag is registered before the id and calibration checks below, so it
                // stays in the dictionary even if those checks throw.
                quantityIds[quantityTag] = quantityId;
            }
            // The channel id must already have a raw data type; unknown ids are rejected.
            if (!rawDataTypes.TryGetValue(serializationDocument.ID, out var rawDataType))
                throw new TelemetryDataDefinitionException("Id is not used.");
            // A missing calibration is reported only after the quantity id has been resolved. The
            // raw type found above is passed through so limits can be parsed into it.
            return m_channelPropertiesFactory(serializationDocument.ID, tag, quantityId, m_calibrationDefinitionTranslator.TranslateFrom(serializationDocument.Calibration ?? throw new TelemetryDataDefinitionException("Calibration must be present."), rawDataType));
        }
        /// <summary>Translates <see cref="IChannelProperties"/> to its serialization representation</summary>
        /// <param name="obj">The object to translate</param>
        /// <param name="parent">The parent data definition</param>
        /// <returns>The translated serialization document</returns>
        public ChannelProperties TranslateTo(IChannelProperties obj, ITelemetryDataDefinition parent) => obj == null ? throw new ArgumentNullException(nameof(obj))
            : new ChannelProperties
            {
                ID = obj.Id,
                Tag = obj.Tag,
                QuantityTag = obj.GetQuantityTag(parent).Value,
                Calibration = m_calibrationDefinitionTranslator.TranslateTo(obj.Calibration)
            };
    }
}
