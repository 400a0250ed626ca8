namespace GalriRa.Mp4.v5.TelemetrySerializationDocuments.Translators
{
    using System;
    using System.Collections.Generic;

    using CalibrationDefinitionType = Telemetry.CalibrationDefinitionType;

    /// <summary>Provides methods for translation of <see cref="ICalibrationDefinition"/> to and from the serialization document</summary>
    public class CalibrationDefinitionTranslator : ICalibrationDefinitionTranslator
    {
        /// <summary>
        /// Dispatch table keyed by calibration type; only Numeric and BitField are registered, so
        /// any other stored type is rejected on read.
        /// </summary>
        private readonly IReadOnlyDictionary<CalibrationDefinitionType, ICalibrationDefinitionSubtypeTranslator<CalibrationDefinition, Telemetry.ICalibrationDefinition>> m_translators;
        /// <summary>Initializes a new CalibrationDefinitionTranslator instance</summary>
        public CalibrationDefinitionTranslator(INumericCalibrationDefinitionTranslator numericCalibrationDefinitionTranslator, IBitFieldCalibrationDefinitionTranslator bitFieldCalibrationDefinitionTranslator) => m_translators = new Dictionary<CalibrationDefinitionType, ICalibrationDefinitionSubtypeTranslator<CalibrationDefinition, Telemetry.ICalibrationDefinition>>
            {
                [CalibrationDefinitionType.Numeric] = numericCalibrationDefinitionTranslator ?? throw new ArgumentNullException(nameof(numericCalibrationDefinitionTranslator)),
                [CalibrationDefinitionType.BitField] = bitFieldCalibrationDefinitionTranslator ?? throw new ArgumentNullException(nameof(bitFieldCalibrationDefinitionTranslator))
            };
        /// <summary>Translates an <see cref="ICalibrationDefinition"/> from its serialization representation</summary>
        /// <param name="serializationDocument">The serialization document to translate from</param>
        /// <param name="rawDataType">The serialized raw data type</param>
        /// <returns>The translated <see cref="ICalibrationDefinition"/></returns>
        public Telemetry.ICalibrationDefinition TranslateFrom(CalibrationDefinition serializationDocument, NumericDataType rawDataType) => serializationDocument == null ? throw new ArgumentNullException(nameof(serializationDocument)) : (!m_translators.TryGetValue((CalibrationDefinitionType)serializationDocument.Type, out var value) ? throw new Telemetry.TelemetryDataDefinitionException($"{nameof(CalibrationDefinition.Type)} {serializationDocument.Type} is unsupported.")
            : ((NumericDataType)serializationDocument.DataType is NumericDataType calibratedDataType && Enum.IsDefined(typeof(NumericDataType), calibratedDataType) ? value.TranslateFrom(serializationDocument, rawDataType, calibratedDataType) : throw new Telemetry.TelemetryDataDefinitionException("CalibratedDataType must be valid.")));
        /// <summary>Translates <see cref="ICalibrationDefinition"/> to its serialization representation</summary>
        /// <param name="obj">The object to translate</param>
        /// <returns>The translated serialization document</returns>
        public CalibrationDefinition TranslateTo(Telemetry.ICalibrationDefinition obj) => obj == null ? throw new ArgumentNullException(nameof(obj)) : m_translators[obj.Type].TranslateTo(obj);
    }
}
