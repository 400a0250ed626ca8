using System;
using System.Threading;
using System.Threading.Tasks;

using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Providers.Channels
{
	/// <summary>
	/// Defines a data provider able to determine the time at which a measurement occurs.
	/// </summary>
	/// <typeparam name="TMeasurement">The measurement type.</typeparam>
	public interface ITimeOfChannelDataProvider<TMeasurement>
	{
		/// <summary>
		/// Gets the time of the supplied measurement, or <c>null</c> if it is not found.
		/// </summary>
		/// <param name="measurement">The measurement to obtain time for.</param>
		/// <param name="cancellationToken">The cancellation token used to communicate cancellation requests.</param>
		ValueTask<TimeSpan?> GetTimeOfAsync(TMeasurement measurement, CancellationToken cancellationToken = default);

		/// <summary>
		/// Gets the time of the supplied measurement within the supplied time range, or <c>null</c> if it is not found.
		/// </summary>
		/// <param name="measurement">The measurement to obtain time for.</param>
		/// <param name="timeRange">The time range to limit the search to.</param>
		/// <param name="cancellationToken">The cancellation token used to communicate cancellation requests.</param>
		ValueTask<TimeSpan?> GetTimeOfAsync(
			TMeasurement measurement,
			ITimeRange timeRange,
			CancellationToken cancellationToken = default);
	}
}
