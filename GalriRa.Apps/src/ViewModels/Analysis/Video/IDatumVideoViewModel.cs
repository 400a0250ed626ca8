/*
 * A video view model that also exposes a map of player positions.
 */
using Qualefen.Playback;
using Qualefen.ViewModels;


namespace GalriRa.Apps.ViewModels.Analysis.Video
{
    public interface IDatumVideoViewModel : IVideoViewModel, IInitializableViewModel
    {
        /// <summary>
        /// Maps positions of this view model's video player.
        /// </summary>
        IVideoPlayerPositionMap VideoPositionMap { get; }
    }
}
