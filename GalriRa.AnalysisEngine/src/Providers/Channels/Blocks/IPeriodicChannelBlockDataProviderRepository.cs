using System;

using GalriRa.DataAccess.Data;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks
{
	/// <summary>
	/// Defines a repository of the block data providers of a periodic (evenly sampled) file channel.
	/// </summary>
	public interface IPeriodicChannelBlockDataProviderRepository
		: IChannelBlockDataProviderRepository
	{
	}

	/// <summary>
	/// Defines a repository of the block data providers of a periodic (evenly sampled) file channel.
	/// </summary>
	/// <typeparam name="TCalibratedValue">The type of calibrated values in the channel.</typeparam>
	public interface IPeriodicChannelBlockDataProviderRepository<TCalibratedValue>
		: IPeriodicChannelBlockDataProviderRepository,
		  IChannelBlockDataProviderRepository<TCalibratedValue>,
		  IChannelBlockProvider<IPeriodicChannelBlock>
		where TCalibratedValue : struct, IEquatable<TCalibratedValue>
	{
	}
}
