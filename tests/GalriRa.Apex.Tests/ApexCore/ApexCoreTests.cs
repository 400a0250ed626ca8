/*
 * Tests the program as it is composed: each test builds a fresh container with
 * TestServiceProviderFactory, starts the application through TestApplicationHandler so its first
 * window exists, and checks what that window, its shell and the view models hold. The licence
 * tests do not await MainViewModel initialization at first, because it does not finish until the
 * licence is answered. WaitForLicenceAsync polls the application's windows until a licence
 * acceptance page appears, then the test executes its accept or reject command and only then
 * awaits the initialization. Each test has its own container, so in-memory settings set by one
 * test do not carry into another.
 */
using Autofac;
using Autofac.Extensions.DependencyInjection;
using GalriRa.Apex.Core;
using GalriRa.Apex.Core.DataModels;
using GalriRa.Apex.Core.Licensing;
using GalriRa.Apex.Core.Pages;
using GalriRa.Apex.Core.Scope;
using GalriRa.Apex.Core.Services;
using GalriRa.Apex.Core.ViewModels;
using GalriRa.Apex.Core.ViewModels.Pages;
using GalriRa.Apex.Core.Windows;
using GalriRa.Apex.Tests.UI;
using GalriRa.Apps.Services;
using Microsoft.Maui.Controls;

namespace GalriRa.Apex.Tests.ApexCore;

/// <summary>
/// xUnit runs the tests of one collection one after another, never in parallel with each other.
/// </summary>
[Collection(MauiStaticsCollection.Name)]
public class ApexCoreTests
{
    /// <summary>
    /// xUnit creates a new instance of the class for each test, so this runs before every test.
    /// </summary>
    public ApexCoreTests() => MauiTestPlatform.Install();

    [Fact]
    public void Container_builds_the_application_its_window_menus_and_view_models()
    {
        var services = TestServiceProviderFactory.Build();
        // The Autofac provider exposes its root scope, which the test uses to resolve services
        // directly.
        var scope = ((AutofacServiceProvider)services).LifetimeScope;

        // Start attaches the handler and creates one window, so application.Windows holds exactly
        // that window here.
        var (application, _) = TestApplicationHandler.Start(services);

        var mainWindow = Assert.IsType<MainWindow>(Assert.Single(application.Windows));
        var shell = Assert.IsType<AppShell>(mainWindow.Page);
        Assert.Equal(["File", "Options", "Export", "Help"], shell.MenuBarItems.Select(m => m.Text));
        var workspace = mainWindow.BindingContext.WorkspaceViewModel;
        // Assert.Same requires the menus to hold the very command instances of the workspace view
        // model, not equal copies.
        Assert.Same(workspace.OpenOutingCommand, shell.FileMenu.OpenOutingCommand);
        Assert.Same(workspace.ExportVideoCommand, shell.ExportMenu.ExportVideoCommand);
        Assert.IsType<WorkspaceViewModel>(scope.Resolve<IWorkspaceViewModel>());

        using var exportScope = scope.Resolve<IExportWindowScopeFactory>().CreateScope();
        // The factory's result owns the view model and is disposed by its using, before the export
        // scope it came from.
        using var exportViewModel = exportScope.Resolve<ExportViewModelFactory>()(default(ExportInitialSettings));
        Assert.IsType<ExportViewModel>(exportViewModel.Value);
    }

    [Fact]
    public async Task Licence_is_asked_until_accepted_and_again_for_a_newer_agreement()
    {
        var services = TestServiceProviderFactory.Build();
        var scope = ((AutofacServiceProvider)services).LifetimeScope;
        var (application, _) = TestApplicationHandler.Start(services);
        var licenseAgreementService = scope.Resolve<ILicenseAgreementService>();

        var mainViewModel = scope.Resolve<IMainViewModel>();
        // AsTask lets the initialization be checked for faults while polling and awaited again
        // later, which a ValueTask does not allow.
        var initialization = mainViewModel.InitializeAsync().AsTask();
        var acceptance = await WaitForLicenceAsync(application, initialization);
        Assert.Equal(BundledLicenseAgreementInfo.BundledLicenseAgreementTimestamp.ToUniversalTime(), acceptance.Timestamp);
        Assert.Contains("License Agreement", acceptance.Content);
        // The application stays locked while the licence question is open.
        Assert.True(mainViewModel.IsApplicationLocked);

        acceptance.AcceptLicenseAgreementCommand.Execute(null);
        // WaitAsync turns a hang into a TimeoutException after 10 s instead of blocking the test
        // run.
        await initialization.WaitAsync(TimeSpan.FromSeconds(10));

        Assert.False(mainViewModel.IsApplicationLocked);
        Assert.Equal(acceptance.Timestamp, licenseAgreementService.AcceptedLicenseAgreementTimestamp);
        Assert.True(scope.Resolve<IAppSettingsService>().GetBool("TrackingConsentGiven").Value);
        Assert.DoesNotContain(application.Windows, w => w.Page is LicenseAcceptancePage);

        // Accepted: the next start goes straight on.
        await scope.Resolve<IMainViewModel>().InitializeAsync().AsTask().WaitAsync(TimeSpan.FromSeconds(10));

        // A newer agreement withdraws the consent and is asked for again.
        licenseAgreementService.UpdateLicenseAgreement("Newer terms"u8.ToArray(), acceptance.Timestamp.AddDays(1));
        Assert.False(scope.Resolve<IAppSettingsService>().GetBool("TrackingConsentGiven").Value);
        initialization = scope.Resolve<IMainViewModel>().InitializeAsync().AsTask();
        var newer = await WaitForLicenceAsync(application, initialization);
        // The agreement was given as UTF-8 bytes and comes back as this text.
        Assert.Equal("Newer terms", newer.Content);
        newer.AcceptLicenseAgreementCommand.Execute(null);
        await initialization.WaitAsync(TimeSpan.FromSeconds(10));
        Assert.Equal(newer.Timestamp, licenseAgreementService.AcceptedLicenseAgreementTimestamp);
    }

    [Fact]
    public async Task Rejecting_the_licence_quits()
    {
        var services = TestServiceProviderFactory.Build();
        var scope = ((AutofacServiceProvider)services).LifetimeScope;
        var (application, handler) = TestApplicationHandler.Start(services);

        var mainViewModel = scope.Resolve<IMainViewModel>();
        var initialization = mainViewModel.InitializeAsync().AsTask();
        (await WaitForLicenceAsync(application, initialization)).RejectLicenseAgreementCommand.Execute(null);
        await initialization.WaitAsync(TimeSpan.FromSeconds(10));

        // Quitting reaches the handler as its "Terminate" command.
        Assert.True(handler.HasQuit);
        Assert.True(mainViewModel.IsApplicationLocked);
        Assert.Null(scope.Resolve<ILicenseAgreementService>().AcceptedLicenseAgreementTimestamp);
    }

    private static async Task<ILicenseAcceptanceViewModel> WaitForLicenceAsync(Application application, Task initialization)
    {
        // 200 polls of 50 ms give the page about 10 s to open.
        for (var i = 0; i < 200; i++)
        {
            // Awaiting a faulted task rethrows its exception, so the test fails with the real
            // cause rather than a timeout.
            if (initialization.IsFaulted)
                await initialization;
            // The property pattern also waits for the page's BindingContext to be the view model,
            // not just for the page itself.
            if (application.Windows.Select(w => w.Page).OfType<LicenseAcceptancePage>().FirstOrDefault() is { BindingContext: ILicenseAcceptanceViewModel viewModel })
                return viewModel;
            await Task.Delay(50);
        }

        throw new TimeoutException("The licence acceptance page did not open.");
    }
}
