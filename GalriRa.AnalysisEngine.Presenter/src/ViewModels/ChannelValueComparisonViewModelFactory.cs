/*
 * Builds an IChannelValueComparisonViewModel for the channel with the given tag.
 */
namespace GalriRa.AnalysisEngine.Presenter.ViewModels;

public delegate IChannelValueComparisonViewModel ChannelValueComparisonViewModelFactory(string tag);
