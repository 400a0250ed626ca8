/*
 * Gates the application on acceptance of the latest license agreement before its workspace is
 * initialized. The view model starts locked. Initialization runs the license check through the
 * task runner and either quits the application or unlocks it and initializes its children, which
 * include the workspace. The check returns at once if the stored acceptance is current. Otherwise
 * it shows a modal acceptance page, waits for that page's callback, closes the window and checks
 * the stored acceptance again.
 */
using GalriRa.Apex.Core.Controls;
using GalriRa.Apex.Core.Licensing;
using GalriRa.Apex.Core.Pages;
using GalriRa.Apex.Core.Services;
using GalriRa.UI.Windowing;
using Qualefen.Extensions;
using Qualefen.Threading;
using Microsoft.Maui.Controls;

namespace GalriRa.Apex.Core.ViewModels;

public class MainViewModel :

    ViewModelBase,
    IMainViewModel
{
    private readonly Lazy<ITaskRunner> m_taskRunner;
    private readonly Lazy<ILicenseAgreementService> m_licenseAgreementService;
    private readonly Lazy<INavigation> m_navigation;
    private readonly LicenseAcceptanceViewModelFactory m_licenseAcceptanceViewModelFactory;
    private readonly IApplication m_application;

    public MainViewModel(
        Lazy<ITaskRunner> taskRunner,
        Lazy<ILicenseAgreementService> licenseAgreementService,
        Lazy<INavigation> navigation,
        LicenseAcceptanceViewModelFactory licenseAcceptanceViewModelFactory,
        IApplication application,
        IWorkspaceViewModel workspaceViewModel,

        Lazy<IDispatcher> dispatcher) :

        base(dispatcher)
    {
        m_taskRunner = taskRunner;
        m_licenseAgreementService = licenseAgreementService;
        m_navigation = navigation;
        m_licenseAcceptanceViewModelFactory = licenseAcceptanceViewModelFactory;
        m_application = application;

        WorkspaceViewModel = workspaceViewModel;
        AddChild(workspaceViewModel);
    }

    /// <summary>
    /// Stays true until a license check succeeds, and also decides whether uninitialization reaches
    /// the children.
    /// </summary>
    private bool m_isApplicationLocked = true;
    public bool IsApplicationLocked
    {
        get => m_isApplicationLocked;
        private set => SetProperty(ref m_isApplicationLocked, value);
    }

    private Task<bool>? m_licenseAcceptanceTask;

    protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        // The check task is created once and reused on later initializations, so the license
        // dialog is not shown twice.
        m_licenseAcceptanceTask ??= CheckLicenseAsync();
        if(!await m_taskRunner.Value.RunAsync(() => m_licenseAcceptanceTask, cancellationToken).ConfigureAwait(false))
        {
            // Quitting goes through the dispatcher, and the children are never initialized in this
            // case.
            Dispatcher.CallOrInvoke(m_application.Quit);
            return;
        }

        IsApplicationLocked = false;
        await base.OnInitializeAsync(cancellationToken);
    }

    protected override Task OnUninitializeAsync(CancellationToken cancellationToken)
    {
        // Children are initialized only after unlocking, so while still locked there is nothing to
        // uninitialize.
        if (!m_isApplicationLocked)
        {
            return base.OnUninitializeAsync(cancellationToken);
        }

        return Task.CompletedTask;
    }
    
    public IWorkspaceViewModel WorkspaceViewModel { get; }

    /// <summary>
    /// Rejecting also sets the completion source, because both actions call the callback, so the
    /// final re-check decides the result. After a reject, the stored timestamp is unchanged, the
    /// check returns false and the application quits.
    /// </summary>
    private async Task<bool> CheckLicenseAsync()
    {
        // The owned agreement stays alive until the method returns, after its window has closed.
        using var licenseAgreement = m_licenseAgreementService.Value.GetLatestAvailableLicenseAgreement();
        if(HasAcceptedLicenseAgreement(licenseAgreement))
        {
            return true;
        }

        var licenseAcceptanceTaskCompletionSource = new TaskCompletionSource();

        var licenseAcceptancePage = new LicenseAcceptancePage(
            m_licenseAcceptanceViewModelFactory.Invoke(
                licenseAgreement.Value,
                licenseAcceptanceTaskCompletionSource.SetResult));

        await Dispatcher.InvokeAsync(() => 
            m_navigation.Value.PushAsModalWindowAsync(licenseAcceptancePage)).ConfigureAwait(false);

        // The window is looked up after the push completes. Single throws unless exactly one
        // window holds this page.
        var licenseAcceptanceWindow = m_application.Windows.Single(w => w.Content == licenseAcceptancePage);
        await licenseAcceptanceTaskCompletionSource.Task.ConfigureAwait(false);

        await Dispatcher.InvokeAsync(() =>
            m_application.CloseWindow(licenseAcceptanceWindow)).ConfigureAwait(false);

        return HasAcceptedLicenseAgreement(licenseAgreement);
    }

    private bool HasAcceptedLicenseAgreement(Autofac.Features.OwnedInstances.Owned<ILicenseAgreement> licenseAgreement)
    {
        var licenseTimestamp = m_licenseAgreementService.Value.AcceptedLicenseAgreementTimestamp;
        // The agreement counts as accepted only if a timestamp is stored and it is not earlier
        // than the agreement's. For example, a stored acceptance earlier than the agreement's
        // timestamp counts as not accepted and shows the page.
        return licenseTimestamp is null || licenseTimestamp < licenseAgreement.Value.Timestamp ? 
            false : 
            true;
    }
}
