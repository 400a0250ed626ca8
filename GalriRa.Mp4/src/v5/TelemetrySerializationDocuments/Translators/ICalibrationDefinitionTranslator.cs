/*
 * Declares two-way conversion between a calibration definition document and its telemetry object.
 */
using GalriRa.Mp4.v5.Telemetry;

namespace GalriRa.Mp4.v5.TelemetrySerializationDocuments.Translators
{
    /// <summary>
    /// Base calibration definition translator.
    /// </summary>
    public interface ICalibrationDefinitionTranslator
    {
        /// <summary>
        /// Only the raw data type is passed in here, whereas the subtype translator also takes the
        /// calibrated type.
        /// </summary>
        ICalibrationDefinition TranslateFrom(CalibrationDefinition serializationDocument, NumericDataType rawDataType);

        CalibrationDefinition TranslateTo(ICalibrationDefinition obj);
    }
}
