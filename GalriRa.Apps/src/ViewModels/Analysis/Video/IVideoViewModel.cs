using GalriRa.AnalysisEngine.Presenter.ViewModels;
using GalriRa.UI.Video;
using Qualefen.Playback;
using Qualefen.ViewModels;


namespace GalriRa.Apps.ViewModels.Analysis.Video
{
    /// <summary>
    /// View model for one analysis video source and its playback controller.
    /// </summary>
    public interface IVideoViewModel : IAnalysisBaseViewModel, IInitializableViewModel
    {
        /// <summary>
        /// True while the video is being refreshed.
        /// </summary>
        bool IsRefreshing { get; }

        /// <summary>
        /// True only once the video is known to be unavailable, unlike while it is still loading.
        /// </summary>
        bool VideoConfirmedUnavailable { get; }

        /// <summary>
        /// Gets the <see cref="IVideoSource"/> for this instance
        /// </summary>
        IVideoSource VideoSource { get; }

        /// <summary>
        /// Gets or sets the <see cref="IPlayable"/> controller
        /// </summary>
        IPlayable VideoController { get; set; }
    }
}
