/*
 * Builds the Help menu in the constructor and adds it to the shared menu bar. A knowledge base
 * item appears on every host; on Windows a separator and an About item follow it. Each item runs
 * one of the class's two methods through the command factory. Both methods record a Sentry
 * breadcrumb before acting, and the failures each one handles are logged rather than rethrown.
 */
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;

using CommunityToolkit.Maui;

using GalriRa.Apex.Core.Controls;
using GalriRa.Apex.Core.Services;
using GalriRa.Apex.Core.ViewModels;
using GalriRa.Apex.Core.ViewModels.Pages.Dialogs;
using GalriRa.Apex.Core.Resources;

using Qualefen.Input;
using Qualefen.Logging;

using Sentry;

using System;
using System.Threading.Tasks;

namespace GalriRa.Apex.Core.Menus.Application.Help;

public class HelpMenu : IHelpMenu
{
    private readonly IPopupService m_popupService;
    private readonly IHub m_sentryHub;
    private readonly ILogger m_logger;
    private readonly IBrowser m_browser;

    public HelpMenu(
        IMenuBarProvider menuBarProvider,
        IHostDeviceService hostDeviceService,
        ICommandFactory commandFactory,
        IPopupService popupService,
        IHub sentryHub,
        ILogger logger,
        IBrowser browser)
    {
        m_popupService = popupService;
        m_sentryHub = sentryHub;
        m_logger = logger;
        m_browser = browser;

        var helpRootMenuElement =
            new MenuBarItem
            {
                Text = Strings.MenuBar_Help
            };

        helpRootMenuElement.Add(
            new MenuFlyoutItem
            {
                Command = commandFactory.Create(OpenKnowledgeBaseAsync),
                Text = Strings.MenuBar_Help_KnowledgeBase
            });

        if (hostDeviceService.IsWindows)
        {
            helpRootMenuElement.Add(new MenuFlyoutSeparator());
            helpRootMenuElement.Add(
                new MenuFlyoutItem
                {
                    Command = commandFactory.Create(OpenAboutDialogAsync),
                    Text = Strings.MenuBar_Help_About
                });
        }

        menuBarProvider.MenuBarItems.Add(helpRootMenuElement);
    }

    /// <summary>
    /// Only exceptions thrown while starting the popup are caught. The task is returned unawaited,
    /// so a fault raised later surfaces to whoever awaits it. On a caught error the method logs and
    /// returns a completed task.
    /// </summary>
    public Task OpenAboutDialogAsync()
    {
        try
        {
            m_sentryHub.AddBreadcrumb("Info dialog shown", "dialog", type: "ui");

            // Shell.Current is passed as the popup's host, and the options set no shadow and no
            // shape.
            return m_popupService.ShowPopupAsync<AboutViewModel>(
                // Shell
                Shell.Current,

                // Options
                new DefaultPopupOptionsSettings
                {
                    Shadow = null,
                    Shape = null
                });
        }
        catch (Exception exception)
        {
            m_logger.Log(LogSeverity.Error, exception.Message, nameof(OpenAboutDialogAsync));
            return Task.CompletedTask;
        }
    }

    private async Task OpenKnowledgeBaseAsync()
    {
        // Breadcrumbs are added only in case something happens with the opening of the URL.
        m_sentryHub.AddBreadcrumb(message: "Opening knowledge base web page", category: "url", type: "user");

        // The Uri constructor throws if the resource string is not a valid absolute URI, and that
        // exception is not caught here.
        var uri = new Uri(Uris.KnowledgeBase);

        // External launch mode opens the system browser rather than an in-app view.
        // ConfigureAwait(false) means the warning below may be logged off the UI thread.
        var openedExternally = await m_browser.OpenAsync(
            uri,
            new BrowserLaunchOptions
            {
                LaunchMode = BrowserLaunchMode.External
            }).ConfigureAwait(false);

        // Crash analytics cannot do anything about this and the console output in VS suffices.
        if (openedExternally is false)
        {
            m_logger.Log(LogSeverity.Warning, "Failed to open external browser.", nameof(OpenKnowledgeBaseAsync));
        }
    }
}
