/*
 * Calibration definition subtype translator for bit-field definitions that narrows the inherited
 * TranslateFrom result to the bit-field type.
 */
using GalriRa.Mp4.v5.Telemetry;

namespace GalriRa.Mp4.v5.TelemetrySerializationDocuments.Translators;

/// <summary>
/// Service interface of <see cref="BitFieldCalibrationDefinitionTranslator"/>.
/// </summary>
public interface IBitFieldCalibrationDefinitionTranslator : ICalibrationDefinitionSubtypeTranslator<CalibrationDefinition, Telemetry.ICalibrationDefinition>
{
    /// <summary>
    /// Hides the inherited TranslateFrom with the same parameters and returns the bit-field
    /// definition type instead of the general one.
    /// </summary>
    new Telemetry.IBitFieldCalibrationDefinition TranslateFrom(CalibrationDefinition serializationDocument, NumericDataType rawDataType, NumericDataType calibratedDataType);

    /// <summary>
    /// Builds the serialization document from a bit-field definition; unlike TranslateFrom, it
    /// takes no raw or calibrated data type.
    /// </summary>
    CalibrationDefinition TranslateTo(Telemetry.IBitFieldCalibrationDefinition obj);
}
