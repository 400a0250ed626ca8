/*
 * Serialization shape of a calibration: type and data type codes as bytes, optional gain and
 * offset, untyped minimum and maximum, and bit fields.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.Mp4.v5.TelemetrySerializationDocuments
{
    [ExcludeFromCodeCoverage]
    public class CalibrationDefinition
    {
        public byte Type { get; set; }

        public byte DataType { get; set; }

        public double? Gain { get; set; }

        public double? Offset { get; set; }

        public object Minimum { get; set; }

        public object Maximum { get; set; }

        public IEnumerable<BitField> BitFields { get; set; }
    }
}
