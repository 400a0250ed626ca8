/*
 * Writes the body of a channel-rates box as a count of rate tables followed by each table, written
 * by the injected rate-table writer. The base BoxWriter writes the header.
 */
using GalriRa.DataAccess.Mp4.Boxes.Writers;
using GalriRa.DataAccess.Mp4.Headers;
using Qualefen.Attributes;
using Qualefen.Extensions;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Writers
{
	public class ChannelRatesBoxWriter : BoxWriter<ChannelRatesBox>, IChannelRatesBoxWriter
	{
		private readonly IRateTableWriter m_rateTableWriter;

		public ChannelRatesBoxWriter(IStandardHeaderWriter standardHeaderWriter, IRateTableWriter rateTableWriter) : base(standardHeaderWriter)
		{
			this.m_rateTableWriter = rateTableWriter ?? throw new System.ArgumentNullException(nameof(rateTableWriter));
		}

		protected override void WriteBox([ValidatedNotNull] IStreamWriter streamWriter, [ValidatedNotNull] ChannelRatesBox box)
		{
			// The count is stored in a single byte, so the format holds at most 255 rate tables.
			streamWriter.WriteByte((byte)box.RateTables.Count);

			foreach (var rateTable in box.RateTables)
			{
				this.m_rateTableWriter.Write(rateTable, streamWriter);
			}
		}
	}
}
