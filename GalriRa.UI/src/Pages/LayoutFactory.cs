/*
 * Chooses between two injected content-view factories based on device orientation, creating a
 * fresh view on each call.
 */
using Qualefen.Device;
using Qualefen.Extensions;
using Microsoft.Maui.Hosting;
using System;

namespace GalriRa.UI.Pages;

public abstract class LayoutFactory : ILayoutFactory
{
    private readonly Func<ContentView> m_portraitLayoutFactory;
    private readonly Func<ContentView> m_landscapeLayoutFactory;

    protected LayoutFactory(Func<ContentView> portraitLayoutFactory, Func<ContentView> landscapeLayoutFactory)
    {
        m_portraitLayoutFactory = portraitLayoutFactory.ThrowIfNull();
        m_landscapeLayoutFactory = landscapeLayoutFactory.ThrowIfNull();
    }

    public ContentView Create(Orientation orientation)
    {
        ContentView layout;

        // Both landscape variants select the landscape factory; any other value, including an
        // undefined orientation, falls back to portrait.
        if ((orientation == Orientation.Landscape) ||
            (orientation == Orientation.LandscapeFlipped))
        {
            layout = m_landscapeLayoutFactory();
        }
        else
        {
            layout = m_portraitLayoutFactory();
        }

        return layout;
    }
}
