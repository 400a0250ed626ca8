using System;

using GalriRa.DataAccess.Data;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks.Math
{
	/// <summary>
	/// Defines a channel block data provider that answers each time with the latest earlier sample, which
	/// may lie beyond the start of the block (a neighbor input of a math channel).
	/// </summary>
	public interface INeighborChannelBlockDataProvider
		: IChannelBlockDataProvider,
		  IChannelBlock
	{
	}

	/// <summary>
	/// Defines a neighbor data provider of a channel block with values of type <typeparamref name="TCalibratedValue"/>.
	/// </summary>
	/// <typeparam name="TCalibratedValue">The type of calibrated values in the channel.</typeparam>
	public interface INeighborChannelBlockDataProvider<TCalibratedValue>
		: INeighborChannelBlockDataProvider,
		  IChannelBlockDataProvider<TCalibratedValue>
		where TCalibratedValue : struct, IEquatable<TCalibratedValue>
	{
	}

	/// <summary>
	/// Defines a neighbor data provider of an aperiodic channel block.
	/// </summary>
	/// <typeparam name="TCalibratedValue">The type of calibrated values in the channel.</typeparam>
	public interface INeighborAperiodicChannelBlockDataProvider<TCalibratedValue>
		: INeighborChannelBlockDataProvider<TCalibratedValue>,
		  IAperiodicChannelBlockDataProvider<TCalibratedValue>
		where TCalibratedValue : struct, IEquatable<TCalibratedValue>
	{
	}

	/// <summary>
	/// Defines a neighbor data provider of a periodic channel block.
	/// </summary>
	/// <typeparam name="TCalibratedValue">The type of calibrated values in the channel.</typeparam>
	public interface INeighborPeriodicChannelBlockDataProvider<TCalibratedValue>
		: INeighborChannelBlockDataProvider<TCalibratedValue>,
		  IPeriodicChannelBlockDataProvider<TCalibratedValue>
		where TCalibratedValue : struct, IEquatable<TCalibratedValue>
	{
	}
}
