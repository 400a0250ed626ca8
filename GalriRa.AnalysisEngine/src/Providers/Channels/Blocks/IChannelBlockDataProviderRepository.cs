using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using GalriRa.AnalysisEngine.MathChannels;
using GalriRa.AnalysisEngine.Providers.Channels.Blocks.Math;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.DataAccess;
using GalriRa.DataAccess.Data;
using GalriRa.DataAccess.Documents;

using Autofac.Features.OwnedInstances;

using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks
{
	/// <summary>
	/// Defines an interface for getting an implementing <see cref="IChannelBlockDataProvider"/> instances via lazy
	/// factory methods, i.e. the backing store is only queried as required.
	/// </summary>
	public interface IChannelBlockDataProviderRepository
		: IChannelBlockProvider,
		  IDisposable
	{
		/// <summary>
		/// The start time of the first block, as a <see cref="TimeSpan"/>.
		/// </summary>
		TimeSpan StartTime
		{ get; }

		/// <summary>
		/// Gets the <see cref="IChannelBlockDataProvider"/> instance corresponding to the supplied time.
		/// </summary>
		/// <param name="time">The time in question.</param>
		IChannelBlockDataProvider GetDataProvider(TimeSpan time);

		/// <summary>
		/// Gets a data provider that can see beyond the end of the current bounds of this provider.
		/// </summary>
		/// <param name="time">The time in question.</param>
		INeighborChannelBlockDataProvider GetNeighborDataProvider(TimeSpan time);
	}

	/// <summary>
	/// Defines an interface for getting an implementing <see cref="IChannelBlockDataProvider"/> instances via lazy
	/// factory methods, i.e. the backing store is only queried as required.
	/// </summary>
	/// <typeparam name="TCalibratedValue">The <see cref="IMeasurement"/> <see langword="struct"/> type.</typeparam>
	public interface IChannelBlockDataProviderRepository<TCalibratedValue>
		: IChannelBlockDataProviderRepository,
		  IChannelBlockProvider,
		  IDisposable
		where TCalibratedValue : struct, IEquatable<TCalibratedValue>
	{
		/// <summary>
		/// A collection of <see cref="IChannelBlockDataProvider{TValue}"/> instances, one for each block.
		/// </summary>
		IEnumerable<IChannelBlockDataProvider<TCalibratedValue>> Providers
		{ get; }

		/// <summary>
		/// Gets the <see cref="IChannelBlockDataProvider{TCalibratedValue}"/> for the supplied time.
		/// </summary>
		/// <param name="time">The time in question.</param>
		new IChannelBlockDataProvider<TCalibratedValue> GetDataProvider(TimeSpan time);

		/// <summary>
		/// Gets a data provider that can see beyond the end of the current bounds of this provider.
		/// </summary>
		/// <param name="time">The time in question.</param>
		new INeighborChannelBlockDataProvider<TCalibratedValue> GetNeighborDataProvider(TimeSpan time);

		/// <summary>
		/// Gets the time of the first data provider that contains the supplied value.
		/// </summary>
		/// <param name="value">The value in question.</param>
		/// <param name="cancellationToken">The cancellation token used to communicate cancellation requests.</param>
		Task<IChannelBlockDataProvider<TCalibratedValue>> GetMonotonicDataProviderAsync(
			TCalibratedValue value,
			CancellationToken cancellationToken = default);

		/// <summary>
		/// Gets the time of the first data provider that contains the supplied value.
		/// </summary>
		/// <param name="value">The value in question.</param>
		/// <param name="timeRange">The time range in which to limit the value to.</param>
		/// <param name="cancellationToken">The cancellation token used to communicate cancellation requests.</param>
		Task<IChannelBlockDataProvider<TCalibratedValue>> GetMonotonicDataProviderAsync(
			TCalibratedValue value,
			ITimeRange timeRange,
			CancellationToken cancellationToken = default);
	}

	/// <summary>
	/// Defines a factory method for constructing instances of the <see cref="IPeriodicChannelBlockDataProviderRepository"/>
	/// implementation.
	/// </summary>
	/// <param name="calibratedValueType">The calibrated value struct <see cref="Type"/>.</param>
	/// <param name="blocks">The file block descriptions for this channel.</param>
	/// <param name="channel">IChannel instance relating to this block.</param>
	/// <param name="channelReader">Instance of IChannelReader.</param>
	/// <remarks>This is intended to permit <see cref="IChannelBlockDataProviderRepository"/> implementations to be
	/// injected as dependencies of other classes, improving the test support within this assembly.</remarks>
	public delegate IPeriodicChannelBlockDataProviderRepository PeriodicChannelBlockDataProviderRepositoryFactory(
		Type calibratedValueType,
		IEnumerable<IPeriodicChannelBlock> blocks,
		IChannel channel,
		IChannelReader channelReader);

	/// <summary>
	/// Defines a factory method for constructing instances of the <see cref="IAperiodicChannelBlockDataProviderRepository"/>
	/// implementation.
	/// </summary>
	/// <param name="calibratedValueType">The calibrated value struct <see cref="Type"/>.</param>
	/// <param name="blocks">The file block descriptions for this channel.</param>
	/// <param name="channel">IChannel instance relating to this block.</param>
	/// <param name="channelReader">Instance of IChannelReader.</param>
	/// <remarks>This is intended to permit <see cref="IChannelBlockDataProviderRepository"/> implementations to be
	/// injected as dependencies of other classes, improving the test support within this assembly.</remarks>
	public delegate IAperiodicChannelBlockDataProviderRepository AperiodicChannelBlockDataProviderRepositoryFactory(
		Type calibratedValueType,
		IEnumerable<IAperiodicChannelBlock> blocks,
		IChannel channel,
		IChannelReader channelReader);

	/// <summary>
	/// Defines a repository of channel block data providers for a telemetry channel that can be lazily constructed and
	/// restored from a cache.
	/// </summary>
	/// <remarks>This interface exists to improve performance when channel data is required more than once during some
	/// calculation on the same outing. Caching the computational model (the providers) that are used to obtain channel
	/// data is designed to improve performance for computationally expensive operations without changing how accurately
	/// channel values are determined. This avoids us having to necessarily degrade the quality of calculations involving
	/// telemetry to meet performance requirements.</remarks>
	public interface IChannelBlockDataProviderRepositoryCache
	{
		/// <summary>
		/// Gets, or creates, a <see cref="IChannelBlockDataProviderRepository"/> instance for the supplied channel.
		/// </summary>
		/// <param name="channel">The channel a repository is being requested to be created for.</param>
		/// <param name="cancellationToken">A cancellation token by which to cancel this asynchronous operation.</param>
		/// <remarks>If created, the <see cref="IChannelBlockDataProviderRepository"/> is added to a cache out of which
		/// it may be restored should a provider with the same channel and outing IDs be requested. All requests to
		/// <see cref="GetOrCreateAsync"/> must supply cancellation tokens in case new repository instances need to be
		/// created (which can be an expensive operation requiring database I/O). See also
		/// <see cref="IAperiodicChannelBlockDataProviderFactory"/> for an explanation of why this exists.</remarks>
		ValueTask<IChannelBlockDataProviderRepository> GetOrCreateAsync(
			IChannel channel,
			CancellationToken cancellationToken = default);
	}

	/// <summary>
	/// Defines a factory method for constructing instances of the <see cref="IChannelBlockDataProviderRepositoryCache"/>
	/// implementation.
	/// </summary>
	/// <param name="outingDataProvider">An instance of <see cref="IOutingDataProvider"/>, used to determine
	/// the active outing's internal and external ID values.</param>
	/// <remarks>This is intended to permit <see cref="IChannelBlockDataProviderRepositoryCache"/> implementations to be
	/// injected as dependencies of other classes, improving the test support within this assembly.</remarks>
	public delegate IChannelBlockDataProviderRepositoryCache ChannelBlockDataProviderRepositoryCacheFactory(
		IOutingDataProvider outingDataProvider);
}
