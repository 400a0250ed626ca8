/*
 * Defines the sync controller that a mapped video handler notifies of play, pause and seek. The
 * factory delegate returns it wrapped in Owned, so disposing also ends its lifetime scope.
 */
using System;
using Windows.Media.Core;
using Windows.Media.Playback;
using Autofac.Features.OwnedInstances;
using Qualefen.Playback;

namespace GalriRa.UI.Video
{
    public interface IMediaPlayerSyncController : IDisposable
    {
        IVideoPlayerPositionMap PositionMap { get; }
        void Playing();
        void Pausing();
        void Seeking(bool playing);
    }

    public delegate Owned<IMediaPlayerSyncController> MediaPlayerSyncControllerFactory(MediaPlayer mediaPlayer, IVideoPlayerPositionMap positionMap);
}
