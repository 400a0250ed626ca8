/*
 * Builds an IMeasurement time series requester from a notifiable range, a channel provider, an
 * interval calculator and a unit tag.
 */
using GalriRa.AnalysisEngine.Providers.Channels;
using GalriRa.Tags.Schema;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Presenter.Requesters;

public delegate IChannelTimeSeriesRequester<IMeasurement> ChannelTimeSeriesRequesterFactory(
	INotifiableValue<ITimeRange> targetRange,
	IChannelDataProvider dataProvider,
	Func<TimeSpan, TimeSpan> intervalCalculator,
	UnitTag unitTag
);
