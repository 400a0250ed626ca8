using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using GalriRa.AnalysisEngine.Providers.Channels.Blocks;
using GalriRa.DataAccess.Documents;

using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Providers.Channels
{
	/// <summary>
	/// Defines a data provider for a telemetry channel.
	/// </summary>
	public interface IChannelDataProvider
		: IInstantaneousChannelDataProvider<IMeasurement>,
		  IRangedChannelDataProvider<IMeasurement>,
		  ITimeOfChannelDataProvider<IMeasurement>,
		  IUnitProvider,
		  IInvalidatable
	{
		/// <summary>
		/// The aliased tag of the channel.
		/// </summary>
		string AliasedTag
		{ get; }

		/// <summary>
		/// The tag of the channel.
		/// </summary>
		string Tag
		{ get; }

		/// <summary>
		/// The sample interval of the channel.
		/// </summary>
		TimeSpan Interval
		{ get; }

		/// <summary>
		/// The interpolation mode of the channel.
		/// </summary>
		InterpolationMode InterpolationMode
		{ get; }

		/// <summary>
		/// The measurement used to represent the absence of a value.
		/// </summary>
		IMeasurement NullMeasurement
		{ get; }

		/// <summary>
		/// Obtains the data points for the supplied time range.
		/// </summary>
		/// <param name="range">The time range to return data for.</param>
		/// <param name="cancellationToken">The cancellation token used to communicate cancellation requests.</param>
		IAsyncEnumerable<(TimeSpan, IMeasurement)> GetDataInRangeAsync(
			ITimeRange range,
			CancellationToken cancellationToken = default);

		/// <summary>
		/// Obtains the implicit data points for the supplied time range.
		/// </summary>
		/// <param name="range">The time range to return data for.</param>
		/// <param name="cancellationToken">The cancellation token used to communicate cancellation requests.</param>
		IAsyncEnumerable<(TimeSpan, IMeasurement)> GetImplicitDataInRangeAsync(
			ITimeRange range,
			CancellationToken cancellationToken = default);

		/// <summary>
		/// Obtains all data points of the channel.
		/// </summary>
		/// <param name="cancellationToken">The cancellation token used to communicate cancellation requests.</param>
		IAsyncEnumerable<(TimeSpan, IMeasurement)> GetData(CancellationToken cancellationToken = default);
	}

	/// <summary>
	/// Defines a data provider for a telemetry channel with a known value type.
	/// </summary>
	/// <typeparam name="TValue">The <see langword="struct"/> type of the channel values.</typeparam>
	public interface IChannelDataProvider<TValue>
		: IChannelDataProvider,
		  IInstantaneousChannelDataProvider<IMeasurement>,
		  IRangedChannelDataProvider<IMeasurement>,
		  ITimeOfChannelDataProvider<IMeasurement>,
		  IUnitProvider,
		  IInvalidatable,
		  IInstantaneousChannelDataProvider<IMeasurement<TValue>>,
		  IRangedChannelDataProvider<IMeasurement<TValue>>,
		  ITimeOfChannelDataProvider<IMeasurement<TValue>>
		where TValue : struct, IEquatable<TValue>
	{
		/// <summary>
		/// Obtains all data points of the channel.
		/// </summary>
		/// <param name="cancellationToken">The cancellation token used to communicate cancellation requests.</param>
		new IAsyncEnumerable<(TimeSpan, IMeasurement<TValue>)> GetData(CancellationToken cancellationToken = default);

		/// <summary>
		/// Obtains the value at the supplied time.
		/// </summary>
		/// <param name="time">The time in question.</param>
		/// <param name="cancellationToken">The cancellation token used to communicate cancellation requests.</param>
		ValueTask<IMeasurement<TValue>> GetValueAtAsync(TimeSpan time, CancellationToken cancellationToken = default);

		/// <summary>
		/// Obtains the data points for the supplied time range.
		/// </summary>
		/// <param name="range">The time range to return data for.</param>
		/// <param name="cancellationToken">The cancellation token used to communicate cancellation requests.</param>
		new IAsyncEnumerable<(TimeSpan Time, IMeasurement<TValue> Value)> GetDataInRangeAsync(
			ITimeRange range,
			CancellationToken cancellationToken = default);

		/// <summary>
		/// Obtains the implicit data points for the supplied time range.
		/// </summary>
		/// <param name="range">The time range to return data for.</param>
		/// <param name="cancellationToken">The cancellation token used to communicate cancellation requests.</param>
		new IAsyncEnumerable<(TimeSpan, IMeasurement<TValue>)> GetImplicitDataInRangeAsync(
			ITimeRange range,
			CancellationToken cancellationToken = default);

		/// <summary>
		/// Obtains the values for the supplied time range at the supplied interval.
		/// </summary>
		/// <param name="range">The time range to return data for.</param>
		/// <param name="interval">The interval between values.</param>
		/// <param name="cancellationToken">The cancellation token used to communicate cancellation requests.</param>
		IAsyncEnumerable<(TimeSpan Time, IMeasurement<TValue> Value)> GetValuesInRangeAsync(
			ITimeRange range,
			TimeSpan interval,
			CancellationToken cancellationToken = default);

		/// <summary>
		/// Gets the time of the supplied value, or <c>null</c> if it is not found.
		/// </summary>
		/// <param name="value">The value to obtain time for.</param>
		/// <param name="cancellationToken">The cancellation token used to communicate cancellation requests.</param>
		ValueTask<TimeSpan?> GetTimeOfAsync(TValue value, CancellationToken cancellationToken = default);

		/// <summary>
		/// Gets the time of the supplied value within the supplied time range, or <c>null</c> if it is not found.
		/// </summary>
		/// <param name="value">The value to obtain time for.</param>
		/// <param name="timeRange">The time range to limit the search to.</param>
		/// <param name="cancellationToken">The cancellation token used to communicate cancellation requests.</param>
		ValueTask<TimeSpan?> GetTimeOfAsync(
			TValue value,
			ITimeRange timeRange,
			CancellationToken cancellationToken = default);
	}

	/// <summary>
	/// Defines a factory method for constructing instances of the <see cref="IChannelDataProvider"/> implementation.
	/// </summary>
	/// <param name="valueType">The value <see langword="struct"/> type.</param>
	/// <param name="tag">The tag of the channel.</param>
	/// <param name="channel">The channel in question.</param>
	/// <param name="repository">The block data provider repository for the channel.</param>
	/// <param name="analysisDataProvider">The optional analysis data provider.</param>
	/// <remarks>This is intended to permit <see cref="IChannelDataProvider"/> implementations to be injected as
	/// dependencies of other classes, improving the test support within this assembly.</remarks>
	public delegate IChannelDataProvider ChannelDataProviderFactory(
		Type valueType,
		string tag,
		IChannel channel,
		IChannelBlockDataProviderRepository repository,
		IAnalysisDataProvider analysisDataProvider = null);
}
