/*
 * Builds the platform window for a MAUI window and configures it as modal, taking the parent index
 * and close setting from a ModalWindow view; RunModal is called on creation and StopModal once the
 * window closes.
 */
using System.Diagnostics.CodeAnalysis;
using Microsoft.Maui.Handlers;
using Microsoft.UI.Xaml;
using Windows.Graphics;

namespace GalriRa.UI.Windowing;

/// <summary>
/// Handler for platform-specific window modal-related interactions.
/// </summary>
[ExcludeFromCodeCoverage]
public class ModalWindowHandler : WindowHandler
{
    protected override Window CreatePlatformElement()
    {
        Window window = base.CreatePlatformElement();

        // Defaults used when the view is not a ModalWindow.
        int modalParentIndex = -1;
        bool disableClose = false;

        if (VirtualView is ModalWindow modalWindow)
        {
            modalParentIndex = modalWindow.TargetParentIndex;
            disableClose = modalWindow.DisableClose;
        }

        PlatformInterop.ConfigureAsModal(window, modalParentIndex, false, disableClose);
        PlatformInterop.RunModal();
        window.Closed += OnClosed;

        return window;

        // Pairs with RunModal above, then unsubscribes itself after the first Closed event.
        void OnClosed(object sender, WindowEventArgs args)
        {
            PlatformInterop.StopModal();

            if (window != null)
                window.Closed -= OnClosed;
        }
    }
}
