/*
 * Builds a content view for a given device orientation.
 */
using Qualefen.Device;
using Microsoft.Maui.Controls;

namespace GalriRa.UI.Pages;

public interface ILayoutFactory
{
    ContentView Create(Orientation orientation);
}
