/*
 * Writes a numeric calibration definition as gain and offset, each a double, followed by the
 * minimum and maximum through the untagged number writer. That overload writes no type marker, so
 * the bytes taken by the minimum and maximum depend only on their runtime types. Two boxed ints
 * make 8 + 8 + 4 + 4 = 24 bytes in all.
 */
using System;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Writers
{
    /// <inheritdoc />
    public class NumericCalibrationDefinitionWriter : INumericCalibrationDefinitionWriter
    {
        /// <inheritdoc />
        public void Write(GalriRa.Mp4.v5.Telemetry.INumericCalibrationDefinition numericCalibrationDefinition, IStreamWriter streamWriter)
        {
            if (numericCalibrationDefinition == null)
            {
                throw new ArgumentNullException(nameof(numericCalibrationDefinition));
            }

            if (streamWriter == null)
            {
                throw new ArgumentNullException(nameof(streamWriter));
            }

            streamWriter.WriteDouble(numericCalibrationDefinition.Gain);
            streamWriter.WriteDouble(numericCalibrationDefinition.Offset);

            // Minimum is written before Maximum with nothing between them, so their order is the
            // only thing that tells them apart.
            m_numberValueWriter.Write(numericCalibrationDefinition.Minimum, streamWriter);
            m_numberValueWriter.Write(numericCalibrationDefinition.Maximum, streamWriter);
        }

        public NumericCalibrationDefinitionWriter(INumberValueWriter numberValueWriter)
        {
            m_numberValueWriter = numberValueWriter ?? throw new ArgumentNullException(nameof(numberValueWriter));
        }

        private readonly INumberValueWriter m_numberValueWriter;
    }
}
