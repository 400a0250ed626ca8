/*
 * Declares two-way conversion between a bit field entry document and its telemetry object.
 */
namespace GalriRa.Mp4.v5.TelemetrySerializationDocuments.Translators
{
    using GalriRa.Mp4.v5.Telemetry;

    /// <summary>
    /// Translators <see cref="BitFieldEntry"/>.
    /// </summary>
    public interface IBitFieldEntryTranslator
    {
        /// <summary>
        /// Reading takes the calibrated data type as an extra input, while writing needs only the
        /// object.
        /// </summary>
        IBitFieldEntry TranslateFrom(BitFieldEntry serializationDocument, NumericDataType calibratedDataType);

        BitFieldEntry TranslateTo(IBitFieldEntry obj);
    }
}
