using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using GalriRa.DataAccess;
using GalriRa.DataAccess.Data;
using GalriRa.DataAccess.Documents;

using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks
{
	/// <summary>
	/// Defines an interface that permits interaction with the data in a channel block.
	/// </summary>
	public interface IChannelBlockDataProvider
		: IChannelBlock
	{
		/// <summary>
		/// Gets the time of the first transfer block or <see cref="TimeSpan.Zero"/> if empty.
		/// </summary>
		TimeSpan FirstExactSampleTime
		{ get; }

		/// <summary>
		/// Loads the samples from the database checking result validity
		/// </summary>
		/// <param name="cancellationToken">The cancellation token used to communicate cancellation requests.</param>
		Task LoadSamplesAsync(CancellationToken cancellationToken);

		/// <summary>
		/// Obtains a collection of <see cref="(TimeSpan, IMeasurement)"/> that relate to the
		/// data points for this block.
		/// </summary>
		IEnumerable<(TimeSpan time, IMeasurement value)> Data
		{ get; }

		/// <summary>
		/// Obtains an <see cref="IMeasurement"/> corresponding to the supplied time, interpolating intermediate
		/// readings at non-exact time indexes if discontinuous data is provided if <see cref="interpolateDiscontinuous"/>
		/// is <c>true</c>.
		/// </summary>
		/// <param name="time">The time to get the value at.</param>
		/// <param name="interpolateDiscontinuous">If <c>true</c>, interpolates discontinuous data.
		/// Defaults to <c>true</c></param>
		/// <param name="cancellationToken">The cancellation token used to communicate cancellation requests.</param>
		/// <exception cref="InvalidOperationException">The time in question is not handled by this block, i.e.
		/// the block does not encompass this point.</exception>
		ValueTask<IMeasurement> GetValueAtAsync(
			TimeSpan time,
			bool interpolateDiscontinuous = true,
			CancellationToken cancellationToken = default);

		/// <summary>
		/// Returns a value indicating whether the supplied time is covered by this instance.
		/// </summary>
		/// <param name="time">The time to determine whether is covered.</param>
		/// <param name="cancellationToken">The cancellation token used to communicate cancellation requests.</param>
		ValueTask<bool> HasSampleExplicitlyAtTimeAsync(TimeSpan time, CancellationToken cancellationToken = default);

		/// <summary>
		/// Determines whether this instance can provide a value for the specified time.
		/// This can be used to test whether an instance can compute a value rather than using the expensive calculation
		/// of <see cref="GetValueAtAsync"/> which loads samples.
		/// </summary>
		/// <param name="time">The time to determine whether is covered.</param>
		bool CanProvideValueFor(TimeSpan time);
	}

	/// <summary>
	/// Defines an interface that permits interaction with the data in a channel block.
	/// </summary>
	public interface IChannelBlockDataProvider<TValue>
		: IChannelBlockDataProvider,
		  IChannelBlock
		where TValue : struct, IEquatable<TValue>
	{
		/// <summary>
		/// Obtains a collection of <see cref="(TimeSpan, IMeasurement{TValue})"/> that relate to the
		/// data points for this block.
		/// </summary>
		new IEnumerable<(TimeSpan time, IMeasurement<TValue> value)> Data
		{ get; }

		/// <summary>
		/// The first value of the block.
		/// </summary>
		TValue StartValue
		{ get; }

		/// <summary>
		/// The last value of the block.
		/// </summary>
		TValue EndValue
		{ get; }

		/// <summary>
		/// Flags whether the values of the block are monotonic.
		/// </summary>
		bool IsMonotonic
		{ get; }

		/// <summary>
		/// Obtains an <see cref="IMeasurement"/> corresponding to the supplied time, interpolating intermediate
		/// readings at non-exact time indexes if discontinuous data is provided if <see cref="interpolateDiscontinuous"/>
		/// is <c>true</c>.
		/// </summary>
		/// <param name="time">The time to get the value at.</param>
		/// <param name="interpolateDiscontinuous">If <c>true</c>, interpolates discontinuous data.
		/// Defaults to <c>true</c></param>
		/// <param name="cancellationToken">The cancellation token used to communicate cancellation requests.</param>
		/// <exception cref="InvalidOperationException">The time in question is not handled by this block, i.e.
		/// the block does not encompass this point.</exception>
		new ValueTask<IMeasurement<TValue>> GetValueAtAsync(
			TimeSpan time,
			bool interpolateDiscontinuous = true,
			CancellationToken cancellationToken = default);

		/// <summary>
		/// Gets the time of value <paramref name="value"/> by searching periodic samples in the block.
		/// </summary>
		/// <param name="value">The value to obtain time for.</param>
		/// <param name="cancellationToken">The cancellation token used to communicate cancellation requests.</param>
		ValueTask<TimeSpan> GetTimeOfAsync(TValue value, CancellationToken cancellationToken = default);

		/// <summary>
		/// Gets the time of value <paramref name="value"/> by searching periodic samples in the block.
		/// </summary>
		/// <param name="value">The value to obtain time for.</param>
		/// <param name="cancellationToken">The cancellation token used to communicate cancellation requests.</param>
		/// <param name="timeRange">The time range to apply to the minimum and maximum indices considered during the search.</param>
		ValueTask<TimeSpan> GetTimeOfAsync(TValue value, ITimeRange timeRange, CancellationToken cancellationToken = default);
	}

	/// <summary>
	/// Defines a type that is able to convert past channel blocks in terms of intermediate <see cref="IChannelBlockDataProvider"/>
	/// sequential instances.
	/// </summary>
	public interface IChannelBlockFinder
	{
		/// <summary>
		/// Attempts to find blocks such that <see cref="IChannelBlockDataProvider.FirstExactSampleTime"/> and
		/// <see cref="IChannelBlockDataProvider.LastTime"/> encompass the supplied <paramref name="time"/>.
		/// </summary>
		/// <typeparam name="TBlock">The <see cref="IChannelBlock"/> type.</typeparam>
		/// <param name="time">The time value.</param>
		/// <param name="blocks">The collection of <see cref="IPeriodicChannelBlock"/> instances for the telemetry channel
		/// this lookup should apply to.</param>
		/// <exception cref="InvalidOperationException">The supplied blocks collection was empty.</exception>
		(TBlock Block, int Index, TBlock PreviousBlock) TryFindBlocks<TBlock>(
			TimeSpan time,
			IReadOnlyList<TBlock> blocks)
			where TBlock : IChannelBlock;

		/// <summary>
		/// Attempts to find blocks corresponding to the monotonic value <paramref name="value"/>.
		/// </summary>
		/// <typeparam name="TBlock">The block type.</typeparam>
		/// <typeparam name="TValue">The calibrated value measurement type.</typeparam>
		/// <param name="value">Defines the value to find in the block.</param>
		/// <param name="blocks">The collection of <see cref="IPeriodicChannelBlock"/> instances for this lookup to apply to.</param>
		/// <param name="providerFactory">A mechanism for constructing the required <see cref="IChannelBlockDataProvider{TValue}"/> instances after location.</param>
		/// <param name="cancellationToken">The cancellation token used to communicate cancellation requests.</param>
		/// <param name="timeRange">An interval in which a provider should only search.</param>
		/// <exception cref="InvalidOperationException">The supplied blocks collection was empty.</exception>
		Task<IChannelBlockDataProvider<TValue>> TryFindMonotonicBlockDataProviderAsync<TBlock, TValue>(
			TValue value,
			IReadOnlyList<TBlock> blocks,
			Func<TBlock, TBlock, int, IChannelBlockDataProvider<TValue>> providerFactory,
			CancellationToken cancellationToken,
			ITimeRange timeRange = default)
			where TValue : struct, IEquatable<TValue>, IComparable<TValue>;
	}
}
