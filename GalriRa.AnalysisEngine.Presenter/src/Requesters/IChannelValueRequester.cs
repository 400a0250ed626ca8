using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Providers;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Presenter.Requesters;

/// <summary>
/// A contract for a channel value requester.
/// </summary>
public interface IChannelValueRequester : IOutingValueRequester<IMeasurement>
{
    /// <summary>
    /// Gets the tag of the channel.
    /// </summary>
    public string Tag { get; }
	
    /// <summary>
    /// Gets the value of the channel at the specified time.
    /// </summary>
    /// <param name="time">A time for calculation.</param>
    /// <param name="cancellationToken">A cancellation token.</param>
    /// <returns>A value task. The value task provides an `IMeasurement` value.</returns>
    ValueTask<IMeasurement> GetValueAtAsync(
        TimeSpan time,
        CancellationToken cancellationToken = default
    );

    /// <summary>
    /// Gets the time series that comprise the source data in specified range.
    /// </summary>
    /// <param name="range">A time range.</param>
    /// <param name="cancellationToken">A cancellation token.</param>
    /// <returns> A collection of tuples that contains sample time and a measurement. </returns>
    IAsyncEnumerable<(TimeSpan time, IMeasurement measurement)> GetDataInRangeAsync(
        ITimeRange range,
        CancellationToken cancellationToken = default
    );

    /// <summary>
    /// Gets the time series that comprise the source data, ordered by time.
    /// </summary>
    /// <param name="cancellationToken">A cancellation token.</param> 
    /// <returns> A collection of tuples that contains sample time and a measurement. </returns>
    IAsyncEnumerable<(TimeSpan time, IMeasurement measurement)> GetData(
        CancellationToken cancellationToken = default
    );
}
