using System;
using System.Threading;
using System.Threading.Tasks;

using GalriRa.DataAccess;
using GalriRa.DataAccess.Data;
using GalriRa.DataAccess.Documents;

using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks
{
	/// <summary>
	/// Defines an interface that permits interaction with the data in a locked channel block.
	/// </summary>
	/// <seealso cref="IPeriodicChannelBlockDataProvider{TValue}" />
	public interface IAperiodicChannelBlockDataProvider<TValue>
		: IChannelBlockDataProvider<TValue>,
		  IChannelBlockDataProvider,
		  IChannelBlock
		where TValue : struct, IEquatable<TValue>
	{
		/// <summary>
		/// Obtains the two (calibrated value, time) pairs that each have a higher and lower calibrated value than the
		/// value supplied.
		/// </summary>
		/// <param name="time">Defines the value to obtain bounding values for.</param>
		/// <param name="cancellationToken">The cancellation token used to communicate cancellation requests.</param>
		ValueTask<(IMeasurement<TValue> previousValue, TimeSpan previousTime, IMeasurement<TValue> closestValue, TimeSpan closestTime)>
			TryGetClosestValuesAsync(
			TimeSpan time,
			CancellationToken cancellationToken = default);
	}

	/// <summary>
	/// Defines a factory for creating aperiodic <see cref="IChannelBlockDataProvider"/> instances.
	/// </summary>
	/// <remarks>Because the aperiodic block providers involve "lockable" usage, these instances need to
	/// be managed carefully, i.e. the first time this is created for a channel, it must also be the only time. In
	/// practice, this is handled by the caching system (<see cref="IChannelBlockDataProviderRepositoryCache"/>).</remarks>
	/// <seealso cref="IChannelBlockDataProviderRepositoryCache"/>
	public interface IAperiodicChannelBlockDataProviderFactory
	{
		/// <summary>
		/// Creates a <see cref="IChannelBlockDataProvider"/>
		/// type.
		/// </summary>
		/// <param name="channelBlock">The block in question.</param>
		/// <param name="previousChannelBlock">The block immediately prior to the block in question.</param>
		/// <param name="channel">The channel to which this block data provider belongs.</param>
		/// <param name="channelReader">Obtains an instance of the <see cref="IChannelReader"/>.</param>
		/// <seealso cref="IChannelBlockDataProviderRepositoryCache"/>
		IChannelBlockDataProvider Create(
			IAperiodicFileChannelBlock channelBlock,
			IAperiodicFileChannelBlock previousChannelBlock,
			IChannel channel,
			IChannelReader channelReader);
	}
}
