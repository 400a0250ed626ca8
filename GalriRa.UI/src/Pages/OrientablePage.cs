/*
 * Swaps the page's Content between portrait and landscape layouts produced by an ILayoutFactory.
 * On phones and tablets it follows the display-orientation session's OrientationChanged event. On
 * desktop it works out the orientation from the page's allocated size in OnSizeAllocated. Other
 * idioms get no layout from this class. Both constructors set up the same behaviour and differ
 * only in how the base page gets its view model.
 */
using Qualefen.Attributes;
using Qualefen.Device;
using Qualefen.Extensions;
using Qualefen.Initialization;
using Qualefen.Sessions;
using Qualefen.Threading;
using Qualefen.ViewModels;
using Microsoft.Maui.Hosting;
using System;

namespace GalriRa.UI.Pages;

#pragma warning disable CS0618

/// <summary>
/// No longer required.
/// </summary>
[Obsolete("No longer required.")]
public abstract class OrientablePage : InitializingPage
{
    private bool m_isDisposed;

    /// <summary>
    /// Subscribed to only on phone or tablet, and unsubscribed in Dispose under the same condition.
    /// </summary>
    private readonly IDisplayOrientationSession m_displayOrientationSession;
    private readonly IDispatcher m_dispatcher;
    /// <summary>
    /// The two idiom flags are exclusive, and both are false for any other idiom, which leaves
    /// Content untouched.
    /// </summary>
    private readonly bool m_isRunningOnDesktop;
    private readonly bool m_isRunningOnPhoneOrTablet;

    /// <summary>
    /// The last orientation applied on desktop, so a resize only rebuilds the layout when the
    /// orientation actually changes.
    /// </summary>
    private Orientation m_currentDesktopOrientation;

    #region Delegating Constructors

    [Obsolete("Use OrientablePage(ILayoutFactory, Func<IOwnedInitializableViewModelProxy>, IDisplayOrientationSession, IDeviceSession, IDispatcher) instead.")]
    protected OrientablePage(ILayoutFactory layoutFactory,
                             Func<IInitializer, IInitializableViewModel> initializableViewModelFactory,
                             IDisplayOrientationSession displayOrientationSession,
                             IDeviceSession deviceSession,
                             IDispatcher dispatcher)
        : base(initializableViewModelFactory)
    {
        // The device session is only read during construction, so it is checked but not stored.
        _ = deviceSession.ThrowIfNull();

        LayoutFactory = layoutFactory.ThrowIfNull();

        m_displayOrientationSession = displayOrientationSession.ThrowIfNull();
        m_dispatcher = dispatcher.ThrowIfNull();

        m_isRunningOnDesktop = deviceSession.Idiom == Idiom.Desktop;
        // Evaluated before UpdateLayout so the constructor and Dispose agree on whether the event
        // handler was attached.
        m_isRunningOnPhoneOrTablet = deviceSession.Idiom == Idiom.Phone || deviceSession.Idiom == Idiom.Tablet;

        if (m_isRunningOnPhoneOrTablet)
        {
            // The current orientation is applied before subscribing, so the page has content
            // before any change event arrives.
            UpdateLayout(m_displayOrientationSession.Orientation);
            m_displayOrientationSession.OrientationChanged += m_displayOrientationSession_OrientationChanged;
        }
        else if (m_isRunningOnDesktop)
        {
            // Undefined matches neither branch of UpdateDesktopLayout, so the first call always
            // applies a layout.
            m_currentDesktopOrientation = Orientation.Undefined;
            // Width and Height are not allocated yet at this point; equal values satisfy width <=
            // height, so the first desktop layout is portrait until OnSizeAllocated reports real
            // dimensions.
            UpdateDesktopLayout(Width, Height);
        }
    }

    #endregion Delegating Constructors

    protected OrientablePage(ILayoutFactory layoutFactory,
                             Func<IOwnedInitializableViewModelProxy> viewModelProxyFactory,
                             IDisplayOrientationSession displayOrientationSession,
                             IDeviceSession deviceSession,
                             IDispatcher dispatcher)
        : base(viewModelProxyFactory)
    {
        _ = deviceSession.ThrowIfNull();

        LayoutFactory = layoutFactory.ThrowIfNull();

        m_displayOrientationSession = displayOrientationSession.ThrowIfNull();
        m_dispatcher = dispatcher.ThrowIfNull();

        m_isRunningOnDesktop = deviceSession.Idiom == Idiom.Desktop;
        m_isRunningOnPhoneOrTablet = deviceSession.Idiom == Idiom.Phone ||
            deviceSession.Idiom == Idiom.Tablet;

        if (m_isRunningOnPhoneOrTablet)
        {
            UpdateLayout(m_displayOrientationSession.Orientation);
            m_displayOrientationSession.OrientationChanged += m_displayOrientationSession_OrientationChanged;
        }
        else if (m_isRunningOnDesktop)
        {
            m_currentDesktopOrientation = Orientation.Undefined;
            UpdateDesktopLayout(Width, Height);
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && !m_isDisposed)
        {
            m_isDisposed = true;

            // Mirrors the subscription condition in the constructors; desktop pages never
            // subscribed to the event.
            if (m_isRunningOnPhoneOrTablet)
            {
                m_displayOrientationSession.OrientationChanged -= m_displayOrientationSession_OrientationChanged;
            }
        }

        base.Dispose(disposing);
    }

    protected ILayoutFactory LayoutFactory { get; }

    protected override void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);

        // Phones and tablets ignore size changes here because they rely on the orientation event
        // instead.
        if (m_isRunningOnDesktop)
        {
            UpdateDesktopLayout(width, height);
        }
    }

    /// <summary>
    /// Example: an 800×600 allocation is landscape and builds the landscape layout; a later
    /// 1024×768 is still landscape, so nothing is rebuilt; a square 600×600 counts as portrait
    /// because the comparison uses &lt;=.
    /// </summary>
    private void UpdateDesktopLayout(double width, double height)
    {
        // The comparison and the Content assignment both run on the dispatcher, keeping the cached
        // orientation and the visible layout in step.
        m_dispatcher.Invoke(() =>
        {
            if ((m_currentDesktopOrientation != Orientation.Landscape) &&
                (width > height))
            {
                m_currentDesktopOrientation = Orientation.Landscape;
                UpdateLayout(Orientation.Landscape);
            }
            else if ((m_currentDesktopOrientation != Orientation.Portrait) &&
                     (width <= height))
            {
                m_currentDesktopOrientation = Orientation.Portrait;
                UpdateLayout(Orientation.Portrait);
            }
        });
    }

    /// <summary>
    /// Each call creates a new ContentView from the factory and replaces the existing content.
    /// </summary>
    private void UpdateLayout(Orientation e) => Content = LayoutFactory.Create(e);

    private void m_displayOrientationSession_OrientationChanged(object? sender, Orientation e) => UpdateLayout(e);
}
#pragma warning restore CS0618
