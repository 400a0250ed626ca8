/*
 * Calibration definition subtype translator for numeric definitions that narrows the inherited
 * TranslateFrom result to the numeric type.
 */
using GalriRa.Mp4.v5.Telemetry;

namespace GalriRa.Mp4.v5.TelemetrySerializationDocuments.Translators;

/// <summary>
/// Service interface of <see cref="NumericCalibrationDefinitionTranslator"/>.
/// </summary>
public interface INumericCalibrationDefinitionTranslator : ICalibrationDefinitionSubtypeTranslator<CalibrationDefinition, Telemetry.ICalibrationDefinition>
{
    /// <summary>
    /// Hides the inherited TranslateFrom with the same parameters and returns the numeric
    /// definition type instead of the general one.
    /// </summary>
    new Telemetry.INumericCalibrationDefinition TranslateFrom(CalibrationDefinition serializationDocument, NumericDataType rawDataType, NumericDataType calibratedDataType);

    /// <summary>
    /// Builds the serialization document from a numeric definition; unlike TranslateFrom, it takes
    /// no raw or calibrated data type.
    /// </summary>
    CalibrationDefinition TranslateTo(Telemetry.INumericCalibrationDefinition obj);
}
