/*
 * Builds an IChannelValueRequester for one channel from its data provider, an outing data span and
 * a unit tag.
 */
using GalriRa.AnalysisEngine.Providers.Channels;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.Tags.Schema;

namespace GalriRa.AnalysisEngine.Presenter.Requesters;

public delegate IChannelValueRequester ChannelValueRequesterFactory(
	IChannelDataProvider channelDataProvider,
	IOutingDataSpan outingDataSpan,
	UnitTag unitTag
);
