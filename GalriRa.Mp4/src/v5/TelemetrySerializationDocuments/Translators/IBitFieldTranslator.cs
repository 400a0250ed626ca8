/*
 * Declares two-way conversion between a bit field document and its telemetry object, with the
 * calibrated data type supplied when reading.
 */
namespace GalriRa.Mp4.v5.TelemetrySerializationDocuments.Translators
{
    using GalriRa.Mp4.v5.Telemetry;

    public interface IBitFieldTranslator
    {
        IBitField TranslateFrom(BitField serializationDocument, NumericDataType calibratedDataType);

        BitField TranslateTo(IBitField obj);
    }
}
