using System;

using GalriRa.DataAccess;
using GalriRa.DataAccess.Data;
using GalriRa.DataAccess.Documents;

using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks
{
	/// <summary>
	/// Defines a factory for creating periodic <see cref="IChannelBlockDataProvider"/> instances.
	/// </summary>
	public interface IPeriodicChannelBlockDataProviderFactory
	{
		/// <summary>
		/// Creates a <see cref="IChannelBlockDataProvider"/> for the supplied block.
		/// </summary>
		/// <param name="channelBlock">The block in question.</param>
		/// <param name="previousBlock">The block immediately prior to the block in question.</param>
		/// <param name="channel">The channel to which this block data provider belongs.</param>
		/// <param name="channelReader">Instance of IChannelReader.</param>
		IChannelBlockDataProvider Create(
			IPeriodicChannelBlock channelBlock,
			IPeriodicChannelBlock previousBlock,
			IChannel channel,
			IChannelReader channelReader);
	}

	/// <summary>
	/// Defines an interface that permits interaction with the data in a channel block, including
	/// supporting the navigation to the next channel block.
	/// </summary>
	public interface IPeriodicChannelBlockDataProvider<TValue>
		: IChannelBlockDataProvider<TValue>,
		  IChannelBlockDataProvider,
		  IChannelBlock
		where TValue : struct, IEquatable<TValue>
	{
		/// <summary>
		/// Gets the fixed interval of this channel.
		/// </summary>
		public TimeSpan Interval
		{ get; }
	}
}
