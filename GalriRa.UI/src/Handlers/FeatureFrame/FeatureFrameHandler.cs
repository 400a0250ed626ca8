/*
 * Turns WinUI pointer events on a content view's native panel into press, click and release
 * notifications on the view, which must implement IClickableElement. ConnectHandler stores the
 * view and subscribes to the events, and DisconnectHandler unsubscribes.
 */
using GalriRa.UI.Controls;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Platform;
using Microsoft.UI.Xaml.Input;
using System;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.UI.Handlers.FeatureFrame;

[ExcludeFromCodeCoverage]
public class FeatureFrameHandler: ContentViewHandler
{
    private IClickableElement m_view;

    protected override void ConnectHandler(ContentPanel platformView)
    {
        base.ConnectHandler(platformView);

        // Connecting a view that lacks IClickableElement throws, after the base handler has
        // already connected.
        if (VirtualView is IClickableElement frame)
        {
            m_view = frame;
        }
        else
        {
            throw new ArgumentException("VirtualView must implement IClickableElement");
        }

        PlatformView.PointerPressed += OnPointerPressed;
        PlatformView.PointerReleased += OnPointerReleased;
        PlatformView.PointerCanceled += OnPointerCanceled;
    }

    protected override void DisconnectHandler(ContentPanel platformView)
    {
        base.DisconnectHandler(platformView);

        PlatformView.PointerPressed -= OnPointerPressed;
        PlatformView.PointerReleased -= OnPointerReleased;
        PlatformView.PointerCanceled -= OnPointerCanceled;
    }

    private void OnPointerPressed(object sender, PointerRoutedEventArgs e)
    {
        m_view?.SendPressed();
    }

    private void OnPointerReleased(object sender, PointerRoutedEventArgs e)
    {
        // A release sends the click first and then the release. A cancelled pointer sends only the
        // release, so no click fires.
        m_view?.SendClicked();
        m_view?.SendReleased();
    }

    private void OnPointerCanceled(object sender, PointerRoutedEventArgs e)
    {
        m_view?.SendReleased();
    }

    public virtual void OnFeatureFrameCreated(Microsoft.Maui.Controls.View featureFrame)
    {
        
    }
}
