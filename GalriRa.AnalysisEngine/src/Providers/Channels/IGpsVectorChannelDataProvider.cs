using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.Geo.Geodetics;
using GalriRa.Tags.Schema;

using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Providers.Channels
{
	/// <summary>
	/// Defines a data provider for the vector GPS channel.
	/// </summary>
	public interface IGpsVectorChannelDataProvider
	{
		/// <summary>
		/// Defines whether the outing has all components of the GPS vector available.
		/// </summary>
		/// <remarks>Should any component not be present the channel will not be available.</remarks>
		public bool HasComponents
		{ get; }

		/// <summary>
		/// The latitude unit for the data.
		/// </summary>
		public UnitTag LatitudeUnitTag
		{ get; }

		/// <summary>
		/// The longitude unit for the data.
		/// </summary>
		public UnitTag LongitudeUnitTag
		{ get; }

		/// <summary>
		/// The altitude unit for the data.
		/// </summary>
		public UnitTag AltitudeUnitTag
		{ get; }

		/// <summary>
		/// The heading unit for the data.
		/// </summary>
		public UnitTag HeadingUnitTag
		{ get; }

		/// <summary>
		/// Initializes, asynchronously, the provider.
		/// </summary>
		/// <param name="cancellationToken">The cancellation token used to communicate cancellation requests.</param>
		public Task InitializeAsync(CancellationToken cancellationToken = default);

		/// <summary>
		/// Obtains a collection of <see cref="(TimeSpan, IVectorMeasurement)"/> tuples representing data points for the
		/// timespan of the outing.
		/// </summary>
		/// <param name="cancellationToken">The cancellation token used to communicate cancellation requests.</param>
		/// <remarks>The total data set is determined from the <see cref="IChannelDataProvider"/> instances in this
		/// class.</remarks>
		public IAsyncEnumerable<(TimeSpan Time, IVectorMeasurement Measurement)> GetOutingValuesAsync(
			CancellationToken cancellationToken = default);

		/// <summary>
		/// Obtains a collection of <see cref="(TimeSpan, GpsPoint)"/> tuples representing data points for the outing.
		/// </summary>
		/// <param name="cancellationToken">The cancellation token used to communicate cancellation requests.</param>
		/// <remarks>The total data set is determined from the <see cref="IChannelDataProvider"/> instances in this
		/// class.</remarks>
		public IAsyncEnumerable<(TimeSpan Time, IGpsPoint GpsPoint)> GetOutingGpsPointsAsync(
			CancellationToken cancellationToken = default);

		/// <summary>
		/// Obtains a collection of <see cref="(TimeSpan, IVectorMeasurement)"/> tuples representing data points for the
		/// specified time interval.
		/// </summary>
		/// <param name="timeRange">The time range to return data for.</param>
		/// <param name="cancellationToken">The cancellation token used to communicate cancellation requests.</param>
		/// <remarks>The total data set is determined by adjusting the data from
		/// <see cref="GetOutingValuesAsync"/> for the supplied time range.</remarks>
		public IAsyncEnumerable<(TimeSpan Time, IVectorMeasurement Measurement)> GetValuesInRangeAsync(
			ITimeRange timeRange,
			CancellationToken cancellationToken = default);

		/// <summary>
		/// Obtains a collection of <see cref="(TimeSpan, GpsPoint)"/> tuples representing data points for the specified
		/// time range.
		/// </summary>
		/// <param name="timeRange">The time range to return data for.</param>
		/// <param name="cancellationToken">The cancellation token used to communicate cancellation requests.</param>
		/// <remarks>The total data set is determined by adjusting the data from
		/// <see cref="GetOutingGpsPointsAsync"/> for the supplied time range.</remarks>
		public IAsyncEnumerable<(TimeSpan Time, IGpsPoint GpsPoint)> GetGpsPointsInRangeAsync(
			ITimeRange timeRange,
			CancellationToken cancellationToken = default);

		/// <summary>
		/// Obtains a collection of <see cref="(TimeSpan, GpsPoint, double)"/> tuples representing data points for the
		/// specified time range.
		/// </summary>
		/// <param name="timeRange">The time range to return data for.</param>
		/// <param name="cancellationToken">The cancellation token used to communicate cancellation requests.</param>
		/// <remarks>The total data set is determined by adjusting the data from
		/// <see cref="GetOutingGpsPointsAsync"/> for the supplied time range.</remarks>
		public IAsyncEnumerable<(TimeSpan Time, IGpsPoint GpsPoint, double Heading)> GetGpsPointsWithHeadingInRangeAsync(
			ITimeRange timeRange,
			CancellationToken cancellationToken = default);

		/// <summary>
		/// Obtains a <see cref="IGpsPoint"/> representing the data point, including anlge, for the supplied time.
		/// </summary>
		/// <param name="time">The time in question.</param>
		/// <param name="cancellationToken">The cancellation token used to communicate cancellation requests.</param>
		/// <remarks>The datum is determined via <see cref="GetOutingGpsPointsAsync"/>, and various spatiotemporal
		/// matching methods may be applied to determine any applicable values.</remarks>
		public Task<IGpsPoint> GetGpsPointAtAsync(TimeSpan time, CancellationToken cancellationToken = default);

		/// <summary>
		/// Obtains a <see cref="IGpsPoint"/> representing an absolute GPS position from any point for this
		/// outing, using spatial or temporal sweeps if the value is unavailable.
		/// </summary>
		/// <param name="time">The time in question.</param>
		/// <param name="cancellationToken">The cancellation token used to communicate cancellation requests.</param>
		public Task<IGpsPoint> GetAnyGpsPointAtAsync(
			TimeSpan time,
			CancellationToken cancellationToken = default);

		/// <summary>
		/// Obtains a <see cref="IGpsPoint"/> representing the data point, including heading angle, for the supplied
		/// time.
		/// </summary>
		/// <param name="time">The time in question.</param>
		/// <param name="cancellationToken">The cancellation token used to communicate cancellation requests.</param>
		/// <remarks>The datum is determined via <see cref="GetOutingGpsPointsAsync"/>, and various spatiotemporal
		/// matching methods may be applied to determine any applicable values.</remarks>
		public Task<(bool Success, IGpsPoint GpsPoint, double Heading)> TryGetGpsPointWithHeadingAtAsync(
			TimeSpan time,
			CancellationToken cancellationToken = default);

		/// <summary>
		/// Obtains the satellite information at a specific time.
		/// </summary>
		/// <param name="time">The time in question.</param>
		/// <param name="cancellationToken">The cancellation token used to communicate cancellation requests.</param>
		/// <remarks>The datum and satellite data are determined via <see cref="GetGpsPointAtAsync"/> and
		/// <see cref="GetOutingGpsPointsAsync"/> respectively, and various spatiotemporal matching methods may be applied
		/// to determine any applicable values.</remarks>
		public Task<byte?> TryGetSatellitesAtAsync(TimeSpan time, CancellationToken cancellationToken = default);
	}

	/// <summary>
	/// Defines a repository from which <see cref="IGpsVectorChannelDataProvider"/> instances may be obtained.
	/// </summary>
	public interface IGpsVectorChannelDataProviderRepository
	{
		/// <summary>
		/// Attempts to obtain the <see cref="IGpsVectorChannelDataProvider"/> for the supplied outing.
		/// </summary>
		/// <param name="outingDataProvider">The outing data provider.</param>
		/// <param name="cancellationToken">The cancellation token used to communicate cancellation requests.</param>
		Task<(bool hasComponents, IGpsVectorChannelDataProvider dataProvider)> TryGetAsync(
			IOutingDataProvider outingDataProvider,
			CancellationToken cancellationToken = default);
	}

	/// <summary>
	/// Defines a factory method for constructing instances of the <see cref="IGpsVectorChannelDataProvider"/>
	/// implementation.
	/// </summary>
	/// <param name="outingDataProvider">The outing data provider.</param>
	/// <remarks>This is intended to permit <see cref="IGpsVectorChannelDataProvider"/> implementations to be
	/// injected as dependencies of other classes, improving the test support within this assembly.</remarks>
	public delegate IGpsVectorChannelDataProvider GpsVectorChannelDataProviderFactory(
		IOutingDataProvider outingDataProvider);
}
