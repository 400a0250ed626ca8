/*
 * Builds an IChannelGroupViewModel from a sequence of channel tags.
 */
namespace GalriRa.AnalysisEngine.Presenter.ViewModels;

public delegate IChannelGroupViewModel ChannelGroupViewModelFactory(IEnumerable<string> tags);
