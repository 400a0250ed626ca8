/*
 * Declares two-way conversion for channel properties, taking lookup tables when reading and the
 * owning telemetry definition when writing.
 */
using GalriRa.Mp4.v5.Telemetry;

namespace GalriRa.Mp4.v5.TelemetrySerializationDocuments.Translators
{
    using System.Collections.Generic;
    using GalriRa.Tags.Schema;

    /// <summary>
    /// Translates <see cref="ChannelProperties"/>.
    /// </summary>
    public interface IChannelPropertiesTranslator
    {
        /// <summary>
        /// A dictionary filled by IRateTable.GetRawDataTypes has the key and value types that
        /// rawDataTypes expects, and quantityIds maps each quantity tag to its id.
        /// </summary>
        IChannelProperties TranslateFrom(ChannelProperties serializationDocument, IReadOnlyDictionary<ushort, NumericDataType> rawDataTypes, IDictionary<QuantityTag, ushort> quantityIds);

        ChannelProperties TranslateTo(IChannelProperties obj, ITelemetryDataDefinition parent);
    }
}
