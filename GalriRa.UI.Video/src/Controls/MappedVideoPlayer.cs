/*
 * Extends VideoPlayer with a bindable PositionMap property, so a position map can be set or bound
 * from XAML; the internal constructor passes an id through to the base player.
 */
using Qualefen.Playback;
using Microsoft.Maui.Controls;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.UI.Video.Controls;

public class MappedVideoPlayer : VideoPlayer
{
    [ExcludeFromCodeCoverage]
    public MappedVideoPlayer() : base()
    {
    }

    internal MappedVideoPlayer(string id) : base(id)
    {
    }

    public IVideoPlayerPositionMap PositionMap
    {
        get => (IVideoPlayerPositionMap)GetValue(PositionMapProperty);
        set => SetValue(PositionMapProperty, value);
    }

    public static readonly BindableProperty PositionMapProperty =
        BindableProperty.Create("PositionMap", typeof(IVideoPlayerPositionMap), typeof(MappedVideoPlayer));
}
