using System;

using GalriRa.DataAccess.Data;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks
{
	/// <summary>
	/// Defines a repository of the block data providers of an aperiodic (irregularly sampled) file channel.
	/// </summary>
	public interface IAperiodicChannelBlockDataProviderRepository
		: IChannelBlockDataProviderRepository
	{
	}

	/// <summary>
	/// Defines a repository of the block data providers of an aperiodic (irregularly sampled) file channel.
	/// </summary>
	/// <typeparam name="TCalibratedValue">The type of calibrated values in the channel.</typeparam>
	public interface IAperiodicChannelBlockDataProviderRepository<TCalibratedValue>
		: IAperiodicChannelBlockDataProviderRepository,
		  IChannelBlockDataProviderRepository<TCalibratedValue>,
		  IChannelBlockProvider<IAperiodicChannelBlock>
		where TCalibratedValue : struct, IEquatable<TCalibratedValue>
	{
	}
}
