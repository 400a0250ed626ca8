/*
 * Main window bound to the main view model. The constructor derives a minimum size from fixed
 * content sizes plus platform-specific title bar and padding allowances, and registers the window
 * with a size persistor under fixed setting keys. The first activation starts initialization on
 * the task runner. Destroying the window closes all other windows and, if initialization had
 * started, starts uninitialization, with both steps taking tokens from one shared synchronizer.
 */
using Qualefen.Initialization;
using Qualefen.Threading;
using GalriRa.Apex.Core.Controls;
using GalriRa.Apex.Core.Services;
using GalriRa.Apex.Core.Utilities;
using GalriRa.Apex.Core.ViewModels;
using System.Threading;

using Interlocked = System.Threading.Interlocked;
namespace GalriRa.Apex.Core.Windows;

public class MainWindow : Window
{
    private readonly IApplication m_application;
    private readonly ITaskRunner m_taskRunner;
    private readonly ICancellationSynchronizer m_initializationCancellationSynchronizer;

    private bool m_isInitialized;
    private const double s_minimumVideoWidth = 711d;
    private const double s_minimumVideoHeight = 400d;
    private const double s_sidebarWidth = 300d;
    private const double s_playbackControlsContainerHeight = 54d;

    public MainWindow(IApplication application, ITaskRunner taskRunner, AppShell appShell, ICancellationSynchronizer initializationCancellationSynchronizer, IMainViewModel mainViewModel, IHostDeviceService hostDeviceService, WindowSizePersistorFactory windowSizePersistorFactory)
        : base(appShell)
    {
        m_application = application;
        m_taskRunner = taskRunner;
        m_initializationCancellationSynchronizer = initializationCancellationSynchronizer;

        BindingContext = mainViewModel;

        double titleBarTopHeight = 0d;
        double titleBarBottomHeight = 0d;
        double titleBarSidesPadding = 0d;
        double horizontalPadding = 0d;
        double verticalPadding = 0d;

        if (hostDeviceService.IsWindows)
        {
            titleBarTopHeight = 32d;
            titleBarBottomHeight = 48d;
            titleBarSidesPadding = 4d;
            horizontalPadding = 48d;
            verticalPadding = 36d;
        }
        else if (hostDeviceService.IsMacCatalyst)
        {
            titleBarTopHeight = 35d;
            horizontalPadding = 20d;
            verticalPadding = 20d;
        }

        // Example: on Windows 711 + 300 + 4 + 48 = 1063; on Mac Catalyst 1031; elsewhere every
        // allowance stays 0, giving 1011.
        MinimumWidth = s_minimumVideoWidth + s_sidebarWidth + titleBarSidesPadding + horizontalPadding;
        // Example: on Windows 400 + 54 + 36 + 32 + 48 = 570; on Mac Catalyst 400 + 54 + 20 + 35 =
        // 509.
        MinimumHeight = s_minimumVideoHeight + s_playbackControlsContainerHeight + verticalPadding + titleBarTopHeight + titleBarBottomHeight;

        windowSizePersistorFactory(this, "MainWindowMaximized", "MainWindowX", "MainWindowY", "MainWindowWidth", "MainWindowHeight");
    }

    protected override void OnActivated()
    {
        base.OnActivated();

        // Exchange stores true and returns the old value, so only the first activation since
        // construction or destruction starts initialization.
        if (Interlocked.Exchange(ref m_isInitialized, true))
            return;

        m_taskRunner.RunSilently(async () =>
        {
            try
            {
                await BindingContext.InitializeAsync(m_initializationCancellationSynchronizer.CancelAndCreate().Token);
            }
            catch (OperationCanceledException) { }
        });
    }

    protected override void OnDestroying()
    {
        base.OnDestroying();

        // ToArray snapshots the other windows so closing them does not alter the sequence being
        // enumerated.
        foreach (var window in m_application.Windows.Where(w => w != this).ToArray())
            m_application.CloseWindow(window);

        // Clearing the flag skips uninitialization if initialization never started, and lets a
        // later activation initialize again.
        if (!Interlocked.Exchange(ref m_isInitialized, false))
            return;

        m_taskRunner.RunSilently(async () =>
        {
            try
            {
                await BindingContext.UninitializeAsync(m_initializationCancellationSynchronizer.CancelAndCreate().Token);
            }
            catch (OperationCanceledException) { }
        });
    }

    /// <summary>
    /// Hides the base property for typed access; the getter casts, so a context of another type
    /// throws.
    /// </summary>
    public new IMainViewModel BindingContext
    {
        get => (IMainViewModel)base.BindingContext;
        set => base.BindingContext = value;
    }
}
