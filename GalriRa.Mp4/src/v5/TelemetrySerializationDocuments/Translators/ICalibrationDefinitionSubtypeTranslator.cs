/*
 * Declares a generic two-way translator for one calibration subtype, with both type parameters
 * restricted to reference types.
 */
namespace GalriRa.Mp4.v5.TelemetrySerializationDocuments.Translators
{
    public interface ICalibrationDefinitionSubtypeTranslator<TSerializationDocument, TObject>
        where TSerializationDocument : class
        where TObject : class
    {
        /// <summary>
        /// Reading takes both raw and calibrated data types alongside the document.
        /// </summary>
        TObject TranslateFrom(TSerializationDocument serializationDocument, NumericDataType rawDataType, NumericDataType calibratedDataType);
        TSerializationDocument TranslateTo(TObject obj);
    }
}
