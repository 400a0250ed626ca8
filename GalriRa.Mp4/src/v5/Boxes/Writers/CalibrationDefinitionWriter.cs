/*
 * Writes a calibration definition as two bytes, the definition type and then the calibrated data
 * type. It then passes the same stream to the numeric or bit-field writer that matches the type,
 * which writes the rest. An unknown type throws only after both header bytes are already in the
 * stream.
 */
using GalriRa.Mp4.v5.Telemetry;
using Qualefen;
using Qualefen.Attributes;
using Qualefen.Exceptions;
using Qualefen.Extensions;
using Qualefen.IO;
using System;

namespace GalriRa.Mp4.v5.Boxes.Writers
{
	public class CalibrationDefinitionWriter : ICalibrationDefinitionWriter
	{
		private readonly IBitFieldCalibrationDefinitionWriter m_bitFieldCalibrationDefinitionWriter;

		private readonly INumericCalibrationDefinitionWriter m_numericCalibrationDefinitionWriter;

		public CalibrationDefinitionWriter(IBitFieldCalibrationDefinitionWriter bitFieldCalibrationDefinitionWriter,
			INumericCalibrationDefinitionWriter numericCalibrationDefinitionWriter)
		{
			this.m_bitFieldCalibrationDefinitionWriter = bitFieldCalibrationDefinitionWriter.ThrowIfNull(nameof(bitFieldCalibrationDefinitionWriter));
			this.m_numericCalibrationDefinitionWriter = numericCalibrationDefinitionWriter.ThrowIfNull(nameof(numericCalibrationDefinitionWriter));
		}

		/// <inheritdoc />
		public void Write([ValidatedNotNull] ICalibrationDefinition calibrationDefinition, [ValidatedNotNull] IStreamWriter streamWriter)
		{
			calibrationDefinition.ThrowIfNull(nameof(calibrationDefinition));
			streamWriter.ThrowIfNull(nameof(streamWriter));

			// Reads the type once, so the byte written and the switch below are sure to use the
			// same value.
			var calibrationDefinitionType = calibrationDefinition.Type;

			// The enum is narrowed to a byte, so the format holds only type values from 0 to 255.
			streamWriter.WriteByte((byte)calibrationDefinitionType);
			streamWriter.WriteByte((byte)calibrationDefinition.CalibratedDataType);

			switch (calibrationDefinitionType)
			{
				case CalibrationDefinitionType.Numeric:
					{
						// The as-cast gives null when the object reports Numeric but does not
						// implement INumericCalibrationDefinition. That null is passed straight to
						// the numeric writer.
						m_numericCalibrationDefinitionWriter.Write(calibrationDefinition as INumericCalibrationDefinition, streamWriter);
					}
					break;

				case CalibrationDefinitionType.BitField:
					{
						m_bitFieldCalibrationDefinitionWriter.Write(calibrationDefinition as IBitFieldCalibrationDefinition, streamWriter);
					}
					break;

				default:
					{
						throw new UnexpectedEnumValueException(nameof(calibrationDefinitionType), (int)calibrationDefinitionType, typeof(CalibrationDefinitionType));
					}
			}
		}
	}
}
