/*
 * Writes one channel-properties entry as a 16-bit id, a null-terminated UTF-8 tag and a 16-bit
 * quantity id. It then hands the calibration definition to the injected writer, which adds its own
 * two type bytes and its body. Both arguments are checked for null before anything is written.
 */
using GalriRa.Mp4.v5.Telemetry;
using Qualefen;
using Qualefen.Attributes;
using Qualefen.Extensions;
using Qualefen.IO;
using System;

namespace GalriRa.Mp4.v5.Boxes.Writers
{
	public class ChannelPropertiesWriter : IChannelPropertiesWriter
	{
		private readonly ICalibrationDefinitionWriter m_calibrationDefinitionWriter;

		public ChannelPropertiesWriter(ICalibrationDefinitionWriter calibrationDefinitionWriter)
		{
			m_calibrationDefinitionWriter = calibrationDefinitionWriter ?? throw new ArgumentNullException(nameof(calibrationDefinitionWriter));
		}

		/// <inheritdoc />
		public void Write(IChannelProperties channelProperties, IStreamWriter streamWriter)
		{
			channelProperties.ThrowIfNull(nameof(channelProperties));
			streamWriter.ThrowIfNull(nameof(streamWriter));

			streamWriter.WriteUnsignedShort(channelProperties.Id);
			streamWriter.WriteNullTerminatedUtf8String(channelProperties.Tag);
			streamWriter.WriteUnsignedShort(channelProperties.QuantityId);

			m_calibrationDefinitionWriter.Write(channelProperties.Calibration, streamWriter);
		}
	}
}
