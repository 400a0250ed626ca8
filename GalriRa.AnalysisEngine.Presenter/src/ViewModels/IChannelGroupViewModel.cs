namespace GalriRa.AnalysisEngine.Presenter.ViewModels;

/// <summary>
/// A group of channel view models, one per tag.
/// </summary>
public interface IChannelGroupViewModel : IGroupViewModel<IChannelViewModel>
{
}
