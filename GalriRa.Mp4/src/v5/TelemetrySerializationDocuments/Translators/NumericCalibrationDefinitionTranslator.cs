/*
 * Builds numeric calibration definitions from documents and writes them back. Reading requires
 * gain and offset, parses the minimum and maximum strings into the CLR type that matches the raw
 * data type using invariant culture, and passes everything to the factory. Writing formats minimum
 * and maximum with invariant culture, so a round trip reparses the same text. The explicit
 * interface members let a dispatcher holding only the base subtype interface call the typed
 * methods.
 */
namespace GalriRa.Mp4.v5.TelemetrySerializationDocuments.Translators
{
    using Qualefen.Exceptions;
    using System;
    using System.Globalization;

    /// <summary>Provides methods for translation of <see cref="INumericCalibrationDefinition{T}"/> to and from the serialization document</summary>
    public class NumericCalibrationDefinitionTranslator : INumericCalibrationDefinitionTranslator
    {
        /// <summary>
        /// Creates the typed definition from raw type, calibrated type, gain, offset and the parsed
        /// limits.
        /// </summary>
        private readonly Telemetry.INumericCalibrationDefinitionFactory m_numericCalibrationDefinitionFactory;
        /// <summary>Initializes a new NumericCalibrationDefinitionTranslator instance</summary>
        public NumericCalibrationDefinitionTranslator(Telemetry.INumericCalibrationDefinitionFactory numericCalibrationDefinitionFactory) => m_numericCalibrationDefinitionFactory = numericCalibrationDefinitionFactory ?? throw new ArgumentNullException(nameof(numericCalibrationDefinitionFactory));
        /// <summary>Translates an <see cref="INumericCalibrationDefinition"/> from its serialization representation</summary>
        /// <param name="serializationDocument">The serialization document to translate from</param>
        /// <param name="rawDataType">The serialized raw data type</param>
        /// <param name="calibratedDataType">The serialized calibrated data type</param>
        /// <returns>The translated <see cref="INumericCalibrationDefinition"/></returns>
        public Telemetry.INumericCalibrationDefinition TranslateFrom(CalibrationDefinition serializationDocument, NumericDataType rawDataType, NumericDataType calibratedDataType) => serializationDocument == null ? throw new ArgumentNullException(nameof(serializationDocument))
            : (dynamic)m_numericCalibrationDefinitionFactory.Create(rawDataType, calibratedDataType, (serializationDocument.Gain ?? throw new Telemetry.TelemetryDataDefinitionException("Gain must be present.")),
            (serializationDocument.Offset ?? throw new Telemetry.TelemetryDataDefinitionException("Offset must be present.")), ParseNumericStringIfValid(rawDataType, serializationDocument.Minimum as string, nameof(CalibrationDefinition.Minimum)),
            ParseNumericStringIfValid(rawDataType, serializationDocument.Maximum as string, nameof(CalibrationDefinition.Maximum)));
        /// <summary>
        /// Forwards the base-interface call to the typed overload so this class can be stored under
        /// the shared subtype interface.
        /// </summary>
        Telemetry.ICalibrationDefinition ICalibrationDefinitionSubtypeTranslator<CalibrationDefinition, Telemetry.ICalibrationDefinition>.TranslateFrom(CalibrationDefinition serializationDocument, NumericDataType rawDataType, NumericDataType calibratedDataType) => TranslateFrom(serializationDocument, rawDataType, calibratedDataType);
        /// <summary>Translates <see cref="INumericCalibrationDefinition"/> to its serialization representation</summary>
        /// <param name="obj">The object to translate</param>
        /// <returns>The translated serialization document</returns>
        public CalibrationDefinition TranslateTo(Telemetry.INumericCalibrationDefinition obj) => obj == null ? throw new ArgumentNullException(nameof(obj))
            : new CalibrationDefinition
            {
                Type = (byte)Telemetry.CalibrationDefinitionType.Numeric,
                DataType = (byte)obj.CalibratedDataType,
                Gain = obj.Gain,
                Offset = obj.Offset,
                Minimum = Convert.ToString(obj.Minimum, CultureInfo.InvariantCulture),
                Maximum = Convert.ToString(obj.Maximum, CultureInfo.InvariantCulture)
            };
        /// <summary>
        /// The cast assumes the dispatcher only routes numeric definitions here; any other
        /// definition type throws InvalidCastException.
        /// </summary>
        CalibrationDefinition ICalibrationDefinitionSubtypeTranslator<CalibrationDefinition, Telemetry.ICalibrationDefinition>.TranslateTo(Telemetry.ICalibrationDefinition obj) => TranslateTo((Telemetry.INumericCalibrationDefinition)obj);
        /// <summary>
        /// Returns the parsed limit boxed as its raw numeric type, so the factory call binds with
        /// the matching element type.
        /// </summary>
        private static dynamic ParseNumericStringIfValid(NumericDataType rawDataType, string value, string memberName)
        {
            // Because the call site uses "as string", a limit stored as a non-string value also
            // arrives as null and is reported as missing.
            if (value == null)
                throw new Telemetry.TelemetryDataDefinitionException(memberName + " must be present.");
            try
            {
                // Each raw type parses into its own CLR type, so range follows that type. For
                // example, "300" for U8 overflows a byte and "abc" is a format error. Both become
                // "Minimum must be a U8".
                switch (rawDataType)
                {
                    case NumericDataType.S8: return Convert.ToSByte(value, CultureInfo.InvariantCulture);
                    case NumericDataType.U8: return Convert.ToByte(value, CultureInfo.InvariantCulture);
                    case NumericDataType.S16: return Convert.ToInt16(value, CultureInfo.InvariantCulture);
                    case NumericDataType.U16: return Convert.ToUInt16(value, CultureInfo.InvariantCulture);
                    case NumericDataType.S32: return Convert.ToInt32(value, CultureInfo.InvariantCulture);
                    case NumericDataType.U32: return Convert.ToUInt32(value, CultureInfo.InvariantCulture);
                    case NumericDataType.S64: return Convert.ToInt64(value, CultureInfo.InvariantCulture);
                    case NumericDataType.U64: return Convert.ToUInt64(value, CultureInfo.InvariantCulture);
                    case NumericDataType.F32: return Convert.ToSingle(value, CultureInfo.InvariantCulture);
                    case NumericDataType.F64: return Convert.ToDouble(value, CultureInfo.InvariantCulture);
                    // Not a FormatException or OverflowException, so the catch filter below lets
                    // it pass unwrapped.
                    default: throw new UnexpectedEnumValueException(nameof(rawDataType), (int)rawDataType, typeof(NumericDataType));
                }
            }
            catch (SystemException ex) when (ex is FormatException || ex is OverflowException)
            {
                // The parse failure is reported with the member name and raw type, and the
                // original exception is kept as the inner one.
                throw new Telemetry.TelemetryDataDefinitionException($"{memberName} must be a {rawDataType}.", ex);
            }
        }
    }
}
