using GalriRa.AnalysisEngine.Providers.Channels;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Presenter.Requesters;

/// <summary>
/// A delegate that instantiates an `IChannelTimeSeriesRequester` of vector measurements.
/// </summary>
public delegate IChannelTimeSeriesRequester<IVectorMeasurement> VectorChannelTimeSeriesRequesterFactory(
	INotifiableValue<ITimeRange> targetRange,
	IVectorChannelDataProvider dataProvider,
	TimeSpan interval,
	IVectorChannelUnitsConfiguration vectorChannelUnitsConfiguration
);
