/*
 * Starts the program's own application and Autofac container inside the test process to check the
 * units menu, the About view model, the fatal error page and the window bounds. Each test calls
 * Start, which builds a new service provider, lets a callback act on its lifetime scope before the
 * application starts, and then starts the application through the test handler. The nested handler
 * and service classes do only what each test needs and record what they are given, so the tests
 * can assert on them. The constructor installs the MAUI test platform before every test, and the
 * collection attribute keeps these tests from running alongside others that share MAUI statics.
 */
using System.Runtime.CompilerServices;
using System.Threading;
using Autofac;
using Autofac.Extensions.DependencyInjection;
using CommunityToolkit.Maui;
using GalriRa.Apex.Core.Resources;
using GalriRa.Apex.Core.Services;
using GalriRa.Apex.Core.Utilities;
using GalriRa.Apex.Core.ViewModels.DeveloperTesting;
using GalriRa.Apex.Core.ViewModels.Pages;
using GalriRa.Apex.Core.ViewModels.Pages.Dialogs;
using GalriRa.Apex.Core.Windows;
using GalriRa.Apex.Tests.ApexCore;
using GalriRa.Apex.Tests.UI;
using GalriRa.Apps.Sessions;
using GalriRa.Overlays;
using GalriRa.Tags;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Handlers;

namespace GalriRa.Apex.Tests.Linux;

/// <summary>
/// Units, the About popup, the fatal error page and the window bounds, through the program's own
/// container and its first window, where the head's text display cannot show them.
/// </summary>
[Collection(MauiStaticsCollection.Name)]
public class UnitsHelpErrorsInProcessTests
{
    public UnitsHelpErrorsInProcessTests() => MauiTestPlatform.Install();

    [Fact]
    public async Task TheUnitsMenuSetsTheSchemeOfTheAnalysisSessionAndTheOverlays()
    {
        // Saving UK before the application starts makes it look like a scheme kept from an earlier
        // start.
        var (scope, application) = Start(services => services.Resolve<IUnitSchemeSession>().Update(UnitSchemeTags.UK));
        var window = (MainWindow)application.Windows[0];

        // The workspace takes the scheme saved at an earlier start into its analysis session.
        await window.BindingContext.WorkspaceViewModel.InitializeAsync();
        var session = scope.Resolve<GalriRa.AnalysisEngine.Presenter.IAnalysisSession>();
        Assert.Equal(UnitSchemeTags.UK, session.UnitSchemeTag.Value);

        // The Units submenu is the first entry under Options, with its items in the order Metric,
        // UK, US, so index 2 is US.
        var units = ((MenuFlyoutSubItem)window.Page!.MenuBarItems.Single(m => m.Text == "Options")[0]).Cast<MenuItem>().ToList();
        Assert.Equal(["Metric", "UK ✓", "US"], units.Select(u => u.Text));
        ((IMenuItemController)units[2]).Activate();

        // One activation both moves the check mark and updates the analysis session and the
        // overlays provider.
        Assert.Equal(["Metric", "UK", "US ✓"], units.Select(u => u.Text));
        Assert.Equal(UnitSchemeTags.US, session.UnitSchemeTag.Value);
        Assert.Equal(UnitSchemeTags.US, scope.Resolve<IOverlaysUnitSchemeProvider>().UnitSchemeTag.Value);
    }

    [Fact]
    public async Task TheAboutPopupShowsTheVersionOpensItsLinkAndCloses()
    {
        var (scope, _) = Start();
        var appInfo = scope.Resolve<IAppInfo>();
        var browser = new Browser();
        var popups = new Popups();
        // The view model is built by hand, not resolved from the container, so that it uses the
        // recording browser and popup service.
        var about = new AboutViewModel(appInfo, browser, popups);

        Assert.Equal(appInfo.VersionString, about.ApplicationVersion);
        await about.WebLinkTappedCommand.ExecuteAsync(null);
        Assert.Equal(new Uri(Uris.About), browser.Opened);
        await about.CloseButtonTappedCommand.ExecuteAsync(null);
        // Closing passes the shell's navigation to ClosePopupAsync.
        Assert.Same(Shell.Current.Navigation, popups.Closed);
    }

    [Fact]
    public async Task AnUnhandledExceptionShowsTheFatalErrorPageAndClosingItEndsTheProgram()
    {
        var (scope, application) = Start();
        // Replacing the application's handler sends window open and close requests to
        // ClosingPlatform, so the test can see windows being removed.
        application.Handler = new ClosingPlatform(new MauiContext(scope.Resolve<IServiceProvider>()));
        var exceptionHandler = scope.Resolve<IExceptionHandlerService>();
        // The handler must be listening before the crash, and the finally block stops it so that
        // later tests are not affected.
        exceptionHandler.Start();
        try
        {
            // The developer testing page's crash, on a task nothing observes.
            ThrowUnobserved(new LoggerTestingViewModel(scope.Resolve<Qualefen.Logging.ILogger>()).CauseCrashCommand);
            FatalErrorPage page = null;
            // A fault on a task nobody observes is reported only once that task is finalized. The
            // loop therefore forces collection and finalizers, for up to 100 rounds with a 50 ms
            // pause each, about 5 s in all.
            for (var i = 0; i < 100 && page is null; i++)
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                page = application.Windows.Select(w => w.Page).OfType<FatalErrorPage>().FirstOrDefault();
                await Task.Delay(page is null ? 50 : 0);
            }

            Assert.NotNull(page);
            Assert.NotNull(exceptionHandler.CapturedExceptionSentryId);
            var viewModel = Assert.IsAssignableFrom<IFatalErrorViewModel>(page.BindingContext);
            viewModel.UserFeedbackMessage = "It stopped while I was watching a lap.";
            // Sending the report is expected to release the wait and close every window.
            viewModel.SendReportCommand.Execute(null);

            Assert.True(page.WaitForUserToDismissWindows.IsSet);
            Assert.Empty(application.Windows);
        }
        finally
        {
            exceptionHandler.Stop();
        }
    }

    [Fact]
    public void TheWindowsBoundsAreStoredAndRestoredAtTheNextStart()
    {
        var (scope, application) = Start();
        var window = (Window)application.Windows[0];
        // A handler is attached so the window can report frame changes.
        window.Handler = new PlatformWindow();

        // The user moves and resizes the window.
        ((IWindow)window).FrameChanged(new Rect(40, 30, 1280, 720));

        // A second MainWindow from the same scope stands for the next start. Its bounds are read
        // after it gets a handler, as the first window did.
        var next = scope.Resolve<MainWindow>();
        next.Handler = new PlatformWindow();
        Assert.Equal((40d, 30d, 1280d, 720d), (next.X, next.Y, next.Width, next.Height));
    }

    /// <summary>
    /// The callback runs on the scope before the application exists. This is the only point where
    /// state can be set up as if left by an earlier start.
    /// </summary>
    private static (ILifetimeScope Scope, Application Application) Start(Action<ILifetimeScope> beforeStart = null)
    {
        var services = TestServiceProviderFactory.Build();
        // This assumes the test factory returns an Autofac provider.
        var scope = ((AutofacServiceProvider)services).LifetimeScope;
        beforeStart?.Invoke(scope);
        return (scope, TestApplicationHandler.Start(services).Application);
    }

    /// <summary>
    /// Without inlining, the task local lives only in this method's frame. Once the method returns,
    /// nothing refers to the task, and the garbage collector can finalize it.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void ThrowUnobserved(System.Windows.Input.ICommand command)
    {
        var task = Task.Run(() => command.Execute(null));
        // Spinning until completion, rather than waiting on the task, leaves its exception
        // unobserved. Wait or await would observe it.
        SpinWait.SpinUntil(() => task.IsCompleted);
    }

    /// <summary>
    /// The platform's part of opening and closing windows, where closing a window that is already
    /// closing does nothing.
    /// </summary>
    private sealed class ClosingPlatform(IMauiContext context) : ElementHandler<IApplication, object>(ElementMapper, s_commands)
    {
        /// <summary>
        /// OpenWindow builds the window from the request's state and raises Created and then
        /// Activated. CloseWindow raises Destroying.
        /// </summary>
        private static readonly CommandMapper<IApplication, ClosingPlatform> s_commands = new(ElementCommandMapper)
        {
            [nameof(IApplication.OpenWindow)] = (platform, application, request) =>
            {
                var window = application.CreateWindow(new ActivationState(platform.m_context, ((OpenWindowRequest)request).State));
                window.Created();
                window.Activated();
            },
            [nameof(IApplication.CloseWindow)] = (platform, _, window) =>
            {
                // HashSet.Add returns false for a window that is already in the set. A second
                // close request for the same window therefore does not raise Destroying again.
                if (platform.m_closed.Add((IWindow)window))
                    ((IWindow)window).Destroying();
            },
        };

        private readonly IMauiContext m_context = context;
        private readonly HashSet<IWindow> m_closed = [];

        /// <summary>
        /// No native view is needed, so a plain object serves as the platform element.
        /// </summary>
        protected override object CreatePlatformElement() => new();
    }

    /// <summary>
    /// The native window the platform gives the program's window.
    /// </summary>
    private sealed class PlatformWindow() : ElementHandler<IWindow, object>(ElementMapper, ElementCommandMapper)
    {
        protected override object CreatePlatformElement() => new();
    }

    private sealed class Browser : IBrowser
    {
        public Uri Opened { get; private set; }

        /// <summary>
        /// The test records the address and reports success without launching anything.
        /// </summary>
        public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options)
        {
            Opened = uri;
            return Task.FromResult(true);
        }
    }

    private sealed class Popups : IPopupService
    {
        public INavigation Closed { get; private set; }

        /// <summary>
        /// Only closing is exercised, so both show overloads throw NotSupportedException.
        /// </summary>
        public Task<IPopupResult> ShowPopupAsync<T>(INavigation navigation, IPopupOptions options = null, CancellationToken token = default) => throw new NotSupportedException();

        public Task<IPopupResult> ShowPopupAsync<T>(Shell shell, IPopupOptions options = null, IDictionary<string, object> shellParameters = null, CancellationToken token = default) => throw new NotSupportedException();

        public Task ClosePopupAsync(INavigation navigation, CancellationToken token = default)
        {
            Closed = navigation;
            return Task.CompletedTask;
        }
    }
}
