/*
 * Passes GPS latitude and longitude readings from channel data blocks into the outing updater
 * cache, matching samples by their channel property tag. Every other sample is ignored,
 * cancellation is checked per sample, and completion does nothing.
 */
using System.Threading;
using System.Threading.Tasks;
using Qualefen.Extensions;
using GalriRa.DataAccess;
using GalriRa.Tags;
using GalriRa.Mp4.Outings;

namespace GalriRa.Mp4.v5.Data
{
	public class OutingUpdaterCacheSink : IOutingUpdaterCacheSink
	{
		private readonly IOutingUpdaterCache m_outingUpdaterCache;

		public OutingUpdaterCacheSink(IOutingUpdaterCache outingUpdaterCache)
		{
			m_outingUpdaterCache = outingUpdaterCache.ThrowIfNull(nameof(outingUpdaterCache));
		}

		public DataBlockType DataBlockType => DataBlockType.Channel;

		public void Accept(ChannelsDataBlock dataBlock, CancellationToken cancellationToken = default)
		{
			dataBlock.ThrowIfNull(nameof(dataBlock));

			foreach (var sample in dataBlock.ChannelDataSamples)
			{
				cancellationToken.ThrowIfCancellationRequested();

				// A sample matches at most one of the two tags, so each reading is added to only
				// one list.
				if (sample.ChannelProperties.Tag == ChannelTags.GpsLatitude.Value) m_outingUpdaterCache.AddLatitude(sample.ChannelReading);
				else if (sample.ChannelProperties.Tag == ChannelTags.GpsLongitude.Value) m_outingUpdaterCache.AddLongitude(sample.ChannelReading);
			}
		}

		public Task CompleteAsync(CancellationToken cancellationToken = default) 
			=> Task.CompletedTask;
	}
}
