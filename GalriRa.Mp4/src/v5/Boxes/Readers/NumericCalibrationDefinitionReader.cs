/*
 * Reads one numeric calibration definition from a stream. The order is two double coefficients,
 * then a minimum and a maximum raw value encoded in the raw data type. The values are handed to
 * the factory, which builds the definition, so the order of the reads must match the stored
 * layout.
 */
namespace GalriRa.Mp4.v5.Boxes.Readers
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using GalriRa.Mp4.v5.Telemetry;
    using Qualefen.IO;

    public class NumericCalibrationDefinitionReader : INumericCalibrationDefinitionReader
    {
        private readonly INumberValueReader m_numberValueReader;
        private readonly INumericCalibrationDefinitionFactory m_numericCalibrationDefinitionFactory;

        public NumericCalibrationDefinitionReader(INumberValueReader numberValueReader, INumericCalibrationDefinitionFactory numericCalibrationDefinitionFactory)
        {
            m_numberValueReader = numberValueReader ?? throw new ArgumentNullException(nameof(numberValueReader));
            m_numericCalibrationDefinitionFactory = numericCalibrationDefinitionFactory ?? throw new ArgumentNullException(nameof(numericCalibrationDefinitionFactory));
        }

        [ExcludeFromCodeCoverage]
        public INumericCalibrationDefinition Read(NumericDataType rawDataType, NumericDataType calibratedDataType, IStreamReader streamReader)
        {
            if (streamReader is null)
            {
                throw new ArgumentNullException(nameof(streamReader));
            }

            // Coefficient A is read before coefficient B, and both are read before the raw limits.
            var coefficientA = streamReader.ReadDouble();
            var coefficientB = streamReader.ReadDouble();

            // The values are held as dynamic because their runtime type depends on rawDataType.
            // The factory's Create overload is therefore chosen at runtime from the actual value
            // types.
            dynamic minimumRawValue = m_numberValueReader.Read(rawDataType, streamReader);
            dynamic maximumRawValue = m_numberValueReader.Read(rawDataType, streamReader);

            return m_numericCalibrationDefinitionFactory.Create(rawDataType, calibratedDataType, coefficientA, coefficientB, minimumRawValue, maximumRawValue);
        }
    }
}
