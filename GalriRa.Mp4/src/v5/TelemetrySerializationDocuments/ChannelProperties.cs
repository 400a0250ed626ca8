/*
 * Serialization shape of a channel: its id, tag, quantity tag and calibration definition.
 */
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.Mp4.v5.TelemetrySerializationDocuments
{
    [ExcludeFromCodeCoverage]
    public class ChannelProperties
    {
        public ushort ID { get; set; }

        public string Tag { get; set; }

        public string QuantityTag { get; set; }

        public CalibrationDefinition Calibration { get; set; }
    }
}
