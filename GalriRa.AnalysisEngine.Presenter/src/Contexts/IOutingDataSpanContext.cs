using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.AnalysisEngine.Presenter.Requesters;
using GalriRa.AnalysisEngine.Providers;
using GalriRa.AnalysisEngine.Providers.Statistics;
using GalriRa.DataAccess.Documents;
using GalriRa.Tags.Schema;
using Qualefen.Playback;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Presenter.Contexts;

/// <summary>
/// Contract for one outing's data span: it loads channel values, statistics and time series bound
/// to that span, and exposes the outing, its provider and its playback controller. Every TryLoad
/// method here signals failure instead of throwing; callers check for null or for IsLoaded being
/// false before using the requester. The tuple forms keep Requester nullable, so IsLoaded is the
/// flag to branch on. Requesters are IDisposable through IOutingValueRequester, so whoever receives
/// one from a TryLoad call is expected to dispose it. The two TryLoadChannelTimeSeriesAsync
/// overloads differ in how the sampling interval is chosen: one takes a function from a TimeSpan to
/// an interval, the other takes a fixed interval or null to use the base provider's interval. The
/// SubRange variants load the same kinds of data for the sub-range instead of the primary track.
/// GetChannelInterval returns null when the tag has no interval.
/// </summary>
public interface IOutingDataSpanContext
{
	/// <summary>
	/// Gets the data span of the outing in focus.
	/// </summary>
	IOutingDataSpan OutingDataSpan { get; }

	/// <summary>
	/// Gets the data context.
	/// </summary>
	IOutingDataContext OutingDataContext { get; }

	/// <summary>  
	/// Gets the provider of the outing in focus.  
	/// </summary>  
	IOutingDataProvider OutingDataProvider { get; }

	/// <summary>
	/// Gets the playback controller. The timer interval is specified in real time.
	/// </summary>
	IPlaybackController PlaybackController { get; }

	/// <summary>
	/// Gets the outing in focus.
	/// </summary>
	IOuting Outing { get; }

	/// <summary>
	/// Tries to load the channel data context.
	/// </summary>
	/// <param name="tag">The tag of the channel.</param>
	/// <param name="unitTag">The unit tag of the channel.</param>
	/// <returns>A channel data context.</returns>
	Task<IChannelDataContext?> TryLoadChannelAsync(string tag, UnitTag unitTag, CancellationToken cancellationToken = default);

	/// <summary>
	/// Tries to load the vector channel data context.
	/// </summary>
	/// <param name="vectorChannelUnitsConfiguration">The vector channel configuration.</param>
	/// <returns>A channel data context.</returns>
	Task<IVectorChannelDataContext?> TryLoadVectorChannelAsync(IVectorChannelUnitsConfiguration vectorChannelUnitsConfiguration, CancellationToken cancellationToken = default);

	/// <summary>
	/// Tries to load the statistics requester.
	/// </summary>
	/// <param name="descriptor">The statistic descriptor.</param>
	/// <param name="unitTag">The unit tag of the channel.</param>
	/// <returns>A value tuple (bool, IStatisticRequester). The `bool` value is `true` if the statistic can be loaded;
	/// otherwise `false`.</returns>
	Task<(bool IsLoaded, IStatisticRequester? Requester)> TryLoadStatisticAsync(IStatisticDescriptor descriptor, UnitTag unitTag, CancellationToken cancellationToken = default);

	/// <summary>
	/// Tries to load the sub-range statistics requester.
	/// </summary>
	/// <param name="descriptor">The statistic descriptor.</param>
	/// <param name="unitTag">The unit tag of the channel.</param>
	/// <returns>A value tuple (bool, IStatisticRequester). The `bool` value is `true` if the requester is loaded;
	/// otherwise `false`.</returns>
	Task<(bool IsLoaded, IStatisticRequester? Requester)> TryLoadSubRangeStatisticAsync(IStatisticDescriptor descriptor, UnitTag unitTag, CancellationToken cancellationToken = default);

	/// <summary>
	/// Tries to load the channel time series requester. The time series data is calculated on the primary track.
	/// </summary>
	/// <param name="tag">The channel tag.</param>
	/// <param name="intervalCalculator">The interval calculator.</param>
	/// <param name="unitTag">The unit tag of the channel.</param>
	/// <returns>A value tuple (bool, IChannelTimeSeriesRequester). The `bool` value is `true` if the requester is
	/// loaded; otherwise `false`.</returns>
	Task<(bool IsLoaded, IChannelTimeSeriesRequester<IMeasurement>? Requester)> TryLoadChannelTimeSeriesAsync(
		string tag,
		Func<TimeSpan, TimeSpan> intervalCalculator,
		UnitTag unitTag,
		CancellationToken cancellationToken = default
	);

	/// <summary>
	/// Tries to load the channel time series requester. The time series data is calculated on the primary track.
	/// </summary>
	/// <param name="tag">The channel tag.</param>
	/// <param name="unitTag">The unit tag of the channel.</param>
	/// <param name="interval">A custom interval. If the value is `null`, an interval is obtained from the base provider.</param>
	/// <returns>A value tuple (bool, IChannelTimeSeriesRequester). The `bool` value is `true` if the requester is
	/// loaded; otherwise `false`.</returns>
	Task<(bool IsLoaded, IChannelTimeSeriesRequester<IMeasurement>? Requester)> TryLoadChannelTimeSeriesAsync(
		string tag,
		UnitTag unitTag,
		TimeSpan? interval = default,
		CancellationToken cancellationToken = default
	);

	/// <summary>
	/// Tries to load the sub-range channel time series requester.
	/// </summary>
	/// <param name="tag">The channel tag.</param>
	/// <param name="unitTag">The unit tag of the channel.</param>
	/// <param name="interval">A custom interval. If the value is `null`, an interval is obtained from the base provider.</param>
	/// <returns>A value tuple (bool, IChannelTimeSeriesRequester). The `bool` value is `true` if the requester is
	/// loaded; otherwise `false`.</returns>
	Task<(bool IsLoaded, IChannelTimeSeriesRequester<IMeasurement>? Requester)> TryLoadSubRangeChannelTimeSeriesAsync(
		string tag,
		UnitTag unitTag,
		TimeSpan? interval = default,
		CancellationToken cancellationToken = default
	);
    
    /// <summary>  
    /// Tries to load the vector channel time series requester. The time series data is calculated on the primary track.  
    /// </summary>  
    /// <param name="vectorChannelUnitsConfiguration">The vector channel configuration.</param>  
    /// <param name="interval">A custom interval. If the value is `null`, an interval is obtained from the base provider.</param>  
    /// <returns>A value tuple (bool, IChannelTimeSeriesRequester). The `bool` value is `true` if the requester is
    /// loaded; otherwise `false`.</returns>  
    Task<(bool IsLoaded, IChannelTimeSeriesRequester<IVectorMeasurement>? Requester)> TryLoadVectorChannelTimeSeriesAsync(
        IVectorChannelUnitsConfiguration vectorChannelUnitsConfiguration,
        TimeSpan? interval = default,
        CancellationToken cancellationToken = default
    );

    /// <summary>  
    /// Tries to load the sub-range vector channel time series requester.  
    /// </summary>  
    /// <param name="vectorChannelUnitsConfiguration">The vector channel configuration.</param>  
    /// <param name="interval">A custom interval. If the value is `null`, an interval is obtained from the base provider.</param>  
    /// <returns>A value tuple (bool, IChannelTimeSeriesRequester). The `bool` value is `true` if the requester is
    /// loaded; otherwise `false`.</returns>  
    Task<(bool IsLoaded, IChannelTimeSeriesRequester<IVectorMeasurement>? Requester)> TryLoadSubRangeVectorChannelTimeSeriesAsync(
        IVectorChannelUnitsConfiguration vectorChannelUnitsConfiguration,
        TimeSpan? interval = default,
        CancellationToken cancellationToken = default
    );

	/// <summary>
	/// Gets a value that indicates whether the specified `outing` exists in the data context.
	/// </summary>
	/// <param name="outing">An outing to look for in the current data context.</param>
	/// <returns>`true` when the outing is in focus; otherwise `false`.</returns>
	bool ContainsOuting(IOuting outing);

	/// <summary>
	/// Gets the interval of a channel.
	/// </summary>
	/// <param name="tag">The tag of the channel.</param>
	/// <returns>An interval.</returns>
	TimeSpan? GetChannelInterval(string tag);
}
