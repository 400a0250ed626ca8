/*
 * Video control that hosts a player in its Content and swaps the player type to match the bound
 * view model. When VideoViewModel changes, it creates a MappedVideoPlayer for datum view models
 * and a plain VideoPlayer otherwise, but only if the current content does not already fit. It then
 * disposes the old player and binds the new one to this view's audio, mute and layout properties
 * and to the view model's controller, source and position map. Finally it hands the view model to
 * the content as its binding context. Disposing the view disposes the current content once.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using GalriRa.Apps.ViewModels.Analysis.Video;
using Microsoft.Maui.Controls;

namespace GalriRa.Apex.Core.Controls;

[ExcludeFromCodeCoverage]
public partial class VideoView : VideoControl, IDisposable
{
    private bool m_isDisposed;

    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Only the disposing path does any work, and the flag makes repeated calls no-ops; Content
    /// itself is not cleared.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (disposing && !m_isDisposed)
        {
            m_isDisposed = true;
            if (Content is IDisposable disposable)
            {
                disposable.Dispose();
            }
        }
    }

    protected override void OnVideoViewModelChanged(IVideoViewModel value)
    {
        base.OnVideoViewModelChanged(value);

        UI.Video.Controls.VideoPlayer? videoPlayer = null;

        var hasLapDatum = value is IDatumVideoViewModel;

        if (value is not null)
        {
            var content = Content;
            // A MappedVideoPlayer can be stored in a VideoPlayer variable, so it counts as a
            // VideoPlayer: a mapped player already in Content is kept when a non-datum view model
            // arrives. A null view model leaves the current content in place.
            if (hasLapDatum && content is not UI.Video.Controls.MappedVideoPlayer)
            {
                videoPlayer = new UI.Video.Controls.MappedVideoPlayer();
            }
            else if (!hasLapDatum && content is not UI.Video.Controls.VideoPlayer)
            {
                videoPlayer = new UI.Video.Controls.VideoPlayer();
            }
        }

        if (videoPlayer is not null)
        {
            // The old player is detached and disposed before the new one is configured and
            // assigned.
            RemoveCurrentVideoPlayer();

            videoPlayer.AreTransportControlsEnabled = false;
            videoPlayer.SetBinding(UI.Video.Controls.VideoPlayer.RequestAudioFocusProperty, new Binding(nameof(RequestAudioFocus), source: this));
            videoPlayer.SetBinding(UI.Video.Controls.VideoPlayer.ConstrainAudioChannelCountToDeviceCapabilitiesProperty, new Binding(nameof(ConstrainAudioChannelCountToDeviceCapabilities), source: this));
            // The Controller, Source and PositionMap bindings name no source, so they resolve
            // against the player's binding context, which is set to the view model below; the
            // other bindings read this view's properties.
            videoPlayer.SetBinding(UI.Video.Controls.VideoPlayer.ControllerProperty, new Binding(nameof(VideoViewModel.VideoController)));
            videoPlayer.SetBinding(UI.Video.Controls.VideoPlayer.SourceProperty, new Binding(nameof(VideoViewModel.VideoSource)));
            videoPlayer.SetBinding(UI.Video.Controls.VideoPlayer.IsMutedProperty, new Binding(nameof(IsMuted), source: this));
            videoPlayer.SetBinding(HorizontalOptionsProperty, new Binding(nameof(HorizontalOptions), source: this));
            videoPlayer.SetBinding(VerticalOptionsProperty, new Binding(nameof(VerticalOptions), source: this));
            if (hasLapDatum)
            {
                videoPlayer.SetBinding(UI.Video.Controls.MappedVideoPlayer.PositionMapProperty, new Binding("VideoPositionMap"));
            }
            Content = videoPlayer;
        }

        // This runs even when no new player was made, so an existing player receives the new view
        // model, or null when it was cleared.
        if (Content is { } videoContent)
        {
            videoContent.BindingContext = value;
        }
    }

    /// <summary>
    /// Nullable with no default value, so it starts as null; the default binding mode is one-time.
    /// </summary>
    public static readonly BindableProperty ConstrainAudioChannelCountToDeviceCapabilitiesProperty =
        BindableProperty.Create(
            nameof(ConstrainAudioChannelCountToDeviceCapabilities),
            typeof(bool?),
            typeof(VideoView),
            defaultBindingMode: BindingMode.OneTime);
    public bool? ConstrainAudioChannelCountToDeviceCapabilities
    {
        get => (bool?)GetValue(ConstrainAudioChannelCountToDeviceCapabilitiesProperty);
        set => SetValue(ConstrainAudioChannelCountToDeviceCapabilitiesProperty, value);
    }

    /// <summary>
    /// Defaults to true, so a new player requests audio focus unless told not to.
    /// </summary>
    public static readonly BindableProperty RequestAudioFocusProperty =
        BindableProperty.Create(
            nameof(RequestAudioFocus),
            typeof(bool),
            typeof(VideoView),
            defaultValue: true,
            defaultBindingMode: BindingMode.TwoWay);
    public bool RequestAudioFocus
    {
        get => (bool)GetValue(RequestAudioFocusProperty);
        set => SetValue(RequestAudioFocusProperty, value);
    }

    /// <summary>
    /// Falls back to 1 when Content is not a VideoPlayer, such as before any view model is set.
    /// </summary>
    public double AspectRatio => (Content as UI.Video.Controls.VideoPlayer)?.AspectRatio ?? 1d;

    private void RemoveCurrentVideoPlayer()
    {
        if (Content is { } content)
        {
            // Content is cleared before disposal so the view never holds a disposed player.
            Content = null;
            if (content is IDisposable disposable)
            {
                disposable.Dispose();
            }
        }
    }
}
