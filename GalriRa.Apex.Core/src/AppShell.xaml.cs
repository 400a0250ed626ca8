using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using GalriRa.Apex.Core.Controls;
using GalriRa.Apex.Core.Converters;
using GalriRa.Apex.Core.Menus.Application.DeveloperTesting;
using GalriRa.Apex.Core.Menus.Application.Export;
using GalriRa.Apex.Core.Menus.Application.File;
using GalriRa.Apex.Core.Menus.Application.Help;
using GalriRa.Apex.Core.Menus.Application.Options;
using GalriRa.Apex.Core.Pages;
using GalriRa.Apex.Core.Services;
using GalriRa.Apex.Core.ViewModels;
#if WINDOWS
using Microsoft.Maui.Platform;
using Microsoft.Maui.Controls.Platform;
using Grid = Microsoft.UI.Xaml.Controls.Grid;
#endif

namespace GalriRa.Apex.Core;

[ExcludeFromCodeCoverage]
public partial class AppShell : IMenuBarProvider
{
    /// <summary>
    /// Menus come from injected factories, each handed this shell; the developer testing menu is
    /// optional and stays null when no factory is registered.
    /// </summary>
    public AppShell(
        IHostDeviceService hostDeviceService,
        FileMenuFactory fileMenuFactory,
        OptionsMenuFactory optionsMenuFactory,
        ExportMenuFactory exportMenuFactory,
        HelpMenuFactory helpMenuFactory,
        DeveloperTestingMenuFactory? developerTestingMenuFactory = null)
    {
        InitializeComponent();

        // Cleared before the factories run so only menus created here end up on the shell.
        MenuBarItems.Clear();

        if (hostDeviceService.IsMacCatalyst)
        {
            // On Mac Catalyst the navigation bar is hidden, leaving the menu bar and page content
            // as the window chrome.
            SetNavBarIsVisible(this, false);
        }

        FileMenu = fileMenuFactory(this);
        // These bindings resolve against the menu's own BindingContext, which
        // OnBindingContextChanged points at the workspace view model, not the shell's.
        FileMenu.SetBinding(IFileMenu.OpenOutingCommandProperty, new Binding(nameof(IWorkspaceViewModel.OpenOutingCommand)));
        FileMenu.SetBinding(IFileMenu.CloseOutingCommandProperty, new Binding(nameof(IWorkspaceViewModel.CloseOutingCommand)));

        OptionsMenu = optionsMenuFactory(this);
        
        ExportMenu = exportMenuFactory(this);
        ExportMenu.SetBinding(IExportMenu.ExportVideoCommandProperty, new Binding(nameof(IWorkspaceViewModel.ExportVideoCommand)));

        HelpMenu = helpMenuFactory(this);

        if (developerTestingMenuFactory is not null)
        {
            DeveloperTestingMenu = developerTestingMenuFactory(this);
        }

        HideBackgroundOnWindows();
    }

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();

        // Follows every change of the shell's context; a null context or workspace leaves both
        // menus unbound.
        FileMenu.BindingContext = BindingContext?.WorkspaceViewModel;
        ExportMenu.BindingContext = BindingContext?.WorkspaceViewModel;
    }
    
    /// <summary>
    /// Typed view of the inherited property; setting anything that is not an IMainViewModel makes
    /// the getter throw on cast.
    /// </summary>
    public new IMainViewModel? BindingContext { get => (IMainViewModel?)base.BindingContext; set => base.BindingContext = value; }

    public IFileMenu FileMenu { get; }

    public IOptionsMenu OptionsMenu { get; }
    
    public IExportMenu ExportMenu { get; }

    public IHelpMenu HelpMenu { get; }

    public IDeveloperTestingMenu? DeveloperTestingMenu { get; }

    private void HideBackgroundOnWindows()
    {
#if WINDOWS
        Loaded += (_, _) => {
            // Reads the non-public ContentGrid by reflection once loaded; if the handler, view
            // types or property differ, the background is left as it is.
            if (Handler?.PlatformView is ShellView shellView &&
                shellView.Content is MauiNavigationView navigationView &&
                navigationView.GetType().GetProperty("ContentGrid", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(navigationView) is Grid contentGrid)
            {
                contentGrid.Background.Opacity = 0;
            }
        };
#endif
    }
    
    IList<MenuBarItem> IMenuBarProvider.MenuBarItems => MenuBarItems;
}
