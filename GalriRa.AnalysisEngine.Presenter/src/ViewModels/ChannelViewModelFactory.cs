/*
 * Builds an IChannelViewModel for the channel with the given tag.
 */
namespace GalriRa.AnalysisEngine.Presenter.ViewModels;

public delegate IChannelViewModel ChannelViewModelFactory(string tag);
