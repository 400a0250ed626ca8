/*
 * Sizes an overlays view to the largest box with the video's aspect ratio that fits the control's
 * allocated size, so overlays line up with the letterboxed video. It exposes the overlay layout
 * container as a bindable property and disposes the video view once.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using GalriRa.Apps.ViewModels.Analysis.Video;
using GalriRa.Overlays.Layout;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Layouts;

namespace GalriRa.Apex.Core.Controls;

[SuppressMessage("Documentation", "CA1001:Types that own disposable fields should be disposable", Justification = "Will be disposed by MAUI runtime")]
[ExcludeFromCodeCoverage]
public partial class OverlayedVideoView : VideoControl, IDisposable
{
    public static readonly BindableProperty OverlayLayoutContainerProperty = BindableProperty.Create(
        nameof(OverlayLayoutContainer), typeof(IOverlayLayoutContainer), typeof(OverlayedVideoView));

    private bool m_isDisposed;

    public OverlayedVideoView()
    {
        InitializeComponent();
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        // Repeat calls do nothing, and the finalizer path (disposing false) releases nothing.
        if (!disposing || m_isDisposed)
            return;

        m_isDisposed = true;
        m_videoView.Dispose();
    }

    protected override void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);
        
        // Sizing waits until both the overlays view and a video aspect ratio exist.
        if (m_overlaysView is not { } overlaysView || m_videoView?.AspectRatio is not { } videoAspectRatio)
            return;

        // For a 1000x500 area at 16:9, the width is 500*1.778≈889, which fits, so the box is
        // 889x500. For a 600x500 area, 889 exceeds 600, so the height becomes 600/1.778≈337.5.
        var overlaysWidth = height * videoAspectRatio;
        if (overlaysWidth <= width)
        {
            width = overlaysWidth;
        }
        else
        {
            height = width / videoAspectRatio;
        }

        overlaysView.WidthRequest = width;
        overlaysView.HeightRequest = height;
    }

    public IOverlayLayoutContainer OverlayLayoutContainer
    {
        get => (IOverlayLayoutContainer)GetValue(OverlayLayoutContainerProperty);
        set => SetValue(OverlayLayoutContainerProperty, value);
    }
}
