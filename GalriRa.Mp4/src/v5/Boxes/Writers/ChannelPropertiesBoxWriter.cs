/*
 * Writes the body of a channel-properties box by passing each entry of box.Properties, in
 * enumeration order, to the injected channel-properties writer. The base BoxWriter writes the
 * standard header. No entry count comes before the entries.
 */
using GalriRa.DataAccess.Mp4.Boxes.Writers;
using GalriRa.DataAccess.Mp4.Headers;
using Qualefen.Attributes;
using Qualefen.Extensions;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Writers
{
	public class ChannelPropertiesBoxWriter : BoxWriter<ChannelPropertiesBox>, IChannelPropertiesBoxWriter
	{
		private IChannelPropertiesWriter m_channelPropertiesWriter;

		public ChannelPropertiesBoxWriter(IStandardHeaderWriter standardHeaderWriter, IChannelPropertiesWriter channelPropertiesWriter) : base(standardHeaderWriter)
		{
			this.m_channelPropertiesWriter = channelPropertiesWriter.ThrowIfNull(nameof(channelPropertiesWriter));
		}

		protected override void WriteBox([ValidatedNotNull] IStreamWriter streamWriter, [ValidatedNotNull] ChannelPropertiesBox box)
		{
			foreach (var channelProperties in box.Properties)
			{
				this.m_channelPropertiesWriter.Write(channelProperties, streamWriter);
			}
		}
	}
}
