/*
 * Writes a channel definition as its 16-bit id followed by its raw data type narrowed to one byte.
 * A null definition or stream writer throws ArgumentNullException before anything is written.
 */
namespace GalriRa.Mp4.v5.Boxes.Writers
{
	using Qualefen.Exceptions;
	using Qualefen.IO;
	using System;

	public class ChannelDefinitionWriter : IChannelDefinitionWriter
	{
		/// <inheritdoc />
		public void Write(Telemetry.IChannelDefinition channelDefinition, IStreamWriter streamWriter)
		{
			if (channelDefinition == null)
			{
				throw new ArgumentNullException(nameof(channelDefinition));
			}

			if (streamWriter == null)
			{
				throw new ArgumentNullException(nameof(streamWriter));
			}

			streamWriter.WriteUnsignedShort(channelDefinition.Id);
			streamWriter.WriteByte((byte)channelDefinition.RawDataType);
		}
	}
}
