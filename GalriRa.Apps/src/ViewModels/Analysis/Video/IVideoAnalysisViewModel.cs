/*
 * Groups the view models for a video analysis screen: a primary video, a datum video, playback
 * control and one overlay view model for each video.
 */
using GalriRa.AnalysisEngine.Presenter.ViewModels;
using GalriRa.UI.Video;

namespace GalriRa.Apps.ViewModels.Analysis.Video
{
    public interface IVideoAnalysisViewModel : IInitializableAnalysisBaseViewModel
    {
        IPrimaryVideoViewModel PrimaryVideoViewModel { get; }

        /// <summary>
        /// The datum video, whose view model also exposes a player position map.
        /// </summary>
        IDatumVideoViewModel DatumVideoViewModel { get; }

        /// <summary>
        /// Exerts control over playback for child ViewModels
        /// </summary>
        IPlaybackViewModel PlaybackViewModel { get; }

        /// <summary>
        /// Overlay view model for the primary video.
        /// </summary>
        IAnalysisOverlayViewModel PrimaryAnalysisOverlayViewModel { get; }

        /// <summary>
        /// Overlay view model for the datum video.
        /// </summary>
        IAnalysisOverlayViewModel DatumAnalysisOverlayViewModel { get; }
    }
}
