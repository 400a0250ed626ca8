/*
 * Computes the byte size of one channel-properties entry: id, null-terminated tag, quantity id,
 * calibration type byte, and a calibration body whose size depends on its type. Bit-field bodies
 * are summed recursively through the per-field and per-entry overloads.
 */
using GalriRa.Mp4.v5.Telemetry;
using Qualefen.Attributes;
using Qualefen.Extensions;
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace GalriRa.Mp4.v5.Boxes.Writers
{
	public class ChannelPropertiesBoxSizeCalculator : IChannelPropertiesBoxSizeCalculator
	{
		public uint SizeOf(IChannelProperties channelProperties)
		{
			channelProperties.ThrowIfNull(nameof(channelProperties));

			uint size;

			var calibrationType = channelProperties.Calibration.Type;
			switch (calibrationType)
			{
				case CalibrationDefinitionType.Numeric:
					{
						// calibrationType is not included in this size.
						size = 32;
						break;
					}

				case CalibrationDefinitionType.BitField:
					{
						size = sizeof(byte);

						var calibrationDefinition = channelProperties.Calibration as IBitFieldCalibrationDefinition;

						foreach (var bitField in calibrationDefinition.BitFields)
						{
							size += this.SizeOf(bitField);
						}
					}
					break;

				default:
					{
						throw new ArgumentException("Unknown calibration definition type found.", nameof(channelProperties));
					}
			}

			// id + partialTag + shortUnitId + calibrationType
			return size + sizeof(ushort) + ((uint)Encoding.UTF8.GetByteCount(channelProperties.Tag) + 1) + sizeof(ushort) + sizeof(byte);
		}

		public uint SizeOf([ValidatedNotNull] IBitField bitField)
		{
			bitField.ThrowIfNull(nameof(bitField));

			// id + partialTag + count + defaultValue
			var size = sizeof(ushort) + ((uint)bitField.PartialTag.Length) + sizeof(byte);
			size += this.SizeOf(bitField.DefaultEntry);

			foreach (var bitFieldEntry in bitField.Entries)
			{
				size += this.SizeOf(bitFieldEntry);
			}

			return size;
		}

		public uint SizeOf([ValidatedNotNull] IBitFieldEntry bitFieldEntry)
		{
			bitFieldEntry.ThrowIfNull(nameof(bitFieldEntry));

			// partial tag + value
			uint size = sizeof(byte);
			size += ((uint)bitFieldEntry.PartialTag.Length);
			// Marshal.SizeOf on the boxed value gives the unmanaged size of its runtime type, for
			// example 4 for a boxed int. A null value throws ArgumentNullException.
			size += (uint)Marshal.SizeOf(bitFieldEntry.BoxedValue);

			return size;
		}
	}
}
