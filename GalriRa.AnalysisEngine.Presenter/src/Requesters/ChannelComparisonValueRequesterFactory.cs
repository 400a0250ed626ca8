using GalriRa.AnalysisEngine.Providers.Channels;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.Tags.Schema;

namespace GalriRa.AnalysisEngine.Presenter.Requesters;

/// <param name="primaryOutingDataSpan">A span of the primary outing.</param>
/// <param name="referenceOutingDataSpan">A span of the reference outing.</param>
public delegate IChannelComparisonValueRequester ChannelComparisonValueRequesterFactory(
	IChannelDataProvider primaryChannelDataProvider,
	IChannelDataProvider referenceChannelDataProvider,
	IOutingDataSpan primaryOutingDataSpan,
	IOutingDataSpan referenceOutingDataSpan,
	UnitTag unitTag
);
