using GalriRa.AnalysisEngine.MathChannels;
using GalriRa.DataAccess.Documents;
using Qualefen.Data;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks
{
	/// <summary>
	/// Creates the repository of a channel that is not yet cached.
	/// </summary>
	public partial class ChannelBlockDataProviderRepositoryCache
	{
		/// <summary>
		/// A math channel gets the repository of the factory the selector picks for its tag. A file
		/// channel has its blocks read through a channel reader: a zero interval means an aperiodic
		/// channel. Null means the blocks could not be read.
		/// </summary>
		private async Task<IChannelBlockDataProviderRepository> CreateAsync(IChannel channel, CancellationToken cancellationToken)
		{
			if (channel is IMathChannel mathChannel)
			{
				var factory = m_mathChannelBlockDataProviderRepositoryFactorySelector.Value.SelectFactory(mathChannel);
				return await factory.CreateAsync(mathChannel, m_outingDataProvider, this, cancellationToken).ConfigureAwait(false);
			}

			var calibratedValueType = channel.CalibratedDataType.ToSystemDataType();
			var channelReader = m_channelReaderFactory(channel.Tag, m_outingDataProvider.Outing);

			if (channel.Interval == s_aperiodicInterval)
			{
				var aperiodicBlocks = await TryReadFileBlocksAsync(channelReader.ReadAperiodicBlocksAsync, cancellationToken).ConfigureAwait(false);
				return aperiodicBlocks is null
					? null
					: m_aperiodicChannelBlockDataProviderRepositoryFactory(calibratedValueType, aperiodicBlocks, channel, channelReader);
			}

			var periodicBlocks = await TryReadFileBlocksAsync(channelReader.ReadPeriodicBlocksAsync, cancellationToken).ConfigureAwait(false);
			return periodicBlocks is null
				? null
				: m_periodicChannelBlockDataProviderRepositoryFactory(calibratedValueType, periodicBlocks, channel, channelReader);
		}
	}
}
