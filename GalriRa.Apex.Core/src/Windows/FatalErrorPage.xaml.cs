using GalriRa.Apex.Core.Controls;
using GalriRa.Apex.Core.ViewModels.Pages;
using Microsoft.Maui.Controls;

namespace GalriRa.Apex.Core.Windows;

public partial class FatalErrorPage : ContentPage
{
    private readonly IApplication m_application;
    private Window? m_parentWindow;

    /// <summary>
    /// Set only when the parent window is destroyed, so a thread blocked on Wait() stays blocked
    /// until the user closes this page's window.
    /// </summary>
    public ManualResetEventSlim WaitForUserToDismissWindows { get; } = new ManualResetEventSlim();

    public FatalErrorPage(IFatalErrorViewModel fatalErrorViewModel, IApplication application)
    {
        m_application = application;
        InitializeComponent();
        BindingContext = fatalErrorViewModel;
    }

    protected override void OnParentSet()
    {
        base.OnParentSet();
        m_parentWindow = this.GetParentWindow();
        // Subscribes on every parent change; a reparent would add a second handler and signal
        // twice.
        m_parentWindow.Destroying += ParentWindow_Destroying;
    }

    private void ParentWindow_Destroying(object? sender, EventArgs e)
    {
        // Signal the fatal error process thread that the user has closed the window
        WaitForUserToDismissWindows.Set();

        // Initiate the rest of the application shutdown process
        m_application.CloseWindow(m_application.Windows[0]);
    }
}
