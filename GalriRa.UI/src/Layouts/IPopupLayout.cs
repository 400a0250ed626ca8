/*
 * Disposable popup that can be shown, optionally full-screen, and then hidden.
 */
using System;

namespace GalriRa.UI.Layouts;

public interface IPopupLayout : IDisposable
{
    void Show(bool isFullScreen = false);
    void Hide();
}
