/*
 * Reads a calibration definition. It takes a kind byte and an output numeric-type byte from the
 * stream and hands off to the numeric or the bit-field reader. Those readers also receive the
 * channel's raw data type, which the caller supplies because it is not stored in the calibration
 * record.
 */
using System;
using GalriRa.Mp4.v5.Telemetry;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Readers
{
    public class CalibrationDefinitionReader : ICalibrationDefinitionReader
    {
        private readonly IBitFieldCalibrationDefinitionReader m_bitFieldCalibrationDefinitionReader;
        private readonly INumericCalibrationDefinitionReader m_numericCalibrationDefinitionReader;

        public CalibrationDefinitionReader(
            IBitFieldCalibrationDefinitionReader bitFieldCalibrationDefinitionReader,
            INumericCalibrationDefinitionReader numericCalibrationDefinitionReader)
        {
            m_bitFieldCalibrationDefinitionReader = bitFieldCalibrationDefinitionReader ?? throw new ArgumentNullException(nameof(bitFieldCalibrationDefinitionReader));
            m_numericCalibrationDefinitionReader = numericCalibrationDefinitionReader ?? throw new ArgumentNullException(nameof(numericCalibrationDefinitionReader));
        }

        /// <summary>
        /// Always consumes the two header bytes before dispatching, so the selected reader starts
        /// at the first byte after them.
        /// </summary>
        public ICalibrationDefinition Read(NumericDataType rawDataType, IStreamReader streamReader)
        {
            if (streamReader is null)
            {
                throw new ArgumentNullException(nameof(streamReader));
            }

            // Raw byte cast to the enum. Values with no case below fall through to the default
            // branch.
            var type = (CalibrationDefinitionType)streamReader.ReadByte();
            var outputDataType = (NumericDataType)streamReader.ReadByte();

            switch (type)
            {
                case CalibrationDefinitionType.Numeric:
                    // The raw type comes from the caller and the output type from the stream; the
                    // selected reader uses both and reads the remainder of the definition.
                    return m_numericCalibrationDefinitionReader.Read(rawDataType, outputDataType, streamReader);

                case CalibrationDefinitionType.BitField:
                    return m_bitFieldCalibrationDefinitionReader.Read(rawDataType, outputDataType, streamReader);

                default:
                    // Thrown after the two header bytes have already been consumed, so the stream
                    // is not rewound on failure.
                    throw new NotSupportedException($"Calibration definition type {type} is not supported.");
            }
        }
    }
}
