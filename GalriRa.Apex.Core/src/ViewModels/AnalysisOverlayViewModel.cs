/*
 * Swaps the overlay layout shown over the primary outing's video analysis and owns the scope,
 * container and data-provider repository behind it. Initialization and primary-span changes choose
 * a layout from the outing type, and the layout command applies the layout the user picks; all of
 * these, and uninitialization, take the shared semaphore before calling the Unsafe helpers. Each
 * update first disconnects and disposes the previous scope, container and repository. It then
 * resolves a new scope, builds a container for the layout and connects it to a repository made
 * from the primary and datum spans.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Presenter;
using GalriRa.AnalysisEngine.Presenter.Contexts;
using GalriRa.AnalysisEngine.Presenter.ViewModels;
using GalriRa.Apex.Core.Overlays;
using GalriRa.Apps.ViewModels.Analysis;
using GalriRa.DataAccess.Documents;
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Providers;
using GalriRa.Tags.Overlays;
using GalriRa.Tags.Overlays.Schema;
using GalriRa.Tags.Schema;
using Autofac.Features.OwnedInstances;
using CommunityToolkit.Mvvm.Input;
using Qualefen.Threading;

namespace GalriRa.Apex.Core.ViewModels;

public partial class AnalysisOverlayViewModel(
    DatumOverlayAnalysisDataProviderRepositoryFactory dataProviderRepositoryFactory,
    IOverlayScopeResolver overlayScopeResolver,
    IInterlocked interlocked,

    Lazy<IAnalysisSession> analysisSession,
    Lazy<IDispatcher> dispatcher,
    Lazy<Qualefen.Logging.ILogger> logger,
    Func<ISemaphoreSlim> semaphoreFactory,
    Func<ICancellationSynchronizer> cancellationSynchronizerFactory) : 

    AnalysisBaseViewModel(
        analysisSession,
        dispatcher,
        logger,
        semaphoreFactory,
        cancellationSynchronizerFactory),
    IAnalysisOverlayViewModel
{
    private readonly DatumOverlayAnalysisDataProviderRepositoryFactory m_dataProviderRepositoryFactory = dataProviderRepositoryFactory;
    private readonly IOverlayScopeResolver m_overlayScopeResolver = overlayScopeResolver;
    private readonly IInterlocked m_interlocked = interlocked;
    /// <summary>
    /// A single semaphore per instance, so layout rebuilds from initialization, primary changes,
    /// uninitialization and the command never overlap.
    /// </summary>
    private readonly ISemaphoreSlim m_semaphore = semaphoreFactory.Invoke();

    /// <summary>
    /// Id of the outing last laid out, used to tell a new outing from a repeat update of the same
    /// one.
    /// </summary>
    private Guid? m_outingId;
    /// <summary>
    /// The scope, container and repository are set together in UnsafeUpdateOverlayLayoutAsync and
    /// cleared together in UnsafeDisconnectOverlayLayoutContainerAsync, so they are either all null
    /// or all set.
    /// </summary>
    private Owned<IOverlayScope>? m_scope;
    private Owned<IOverlayLayoutContainer>? m_container;
    private Owned<IOverlayAnalysisDataProviderRepository>? m_overlayAnalysisDataProviderRepository;
    private bool m_isDisposed;

    protected override void Dispose(bool disposing)
    {
        if (disposing && !m_isDisposed)
        {
            m_isDisposed = true;

            // Synchronous disposal releases the container first, then the repository it was
            // connected to, then the scope that created the container.
            m_container?.Dispose();
            m_overlayAnalysisDataProviderRepository?.Dispose();
            m_scope?.Dispose();
        }

        base.Dispose(disposing);
    }

    protected override async ValueTask OnInitializeAsync(IOutingDataSpanContext primary, IOutingDataSpanContext datum, UnitSchemeTag unitSchemeTag, CancellationToken cancellationToken)
    {
        // The overlay is built before the base initialization runs.
        await UpdateOverlayForOutingAsync(primary, cancellationToken).ConfigureAwait(false);

        await base.OnInitializeAsync(primary, datum, unitSchemeTag, cancellationToken).ConfigureAwait(false);
    }

    protected override async ValueTask OnUninitializeAsync(IOutingDataSpanContext primary, IOutingDataSpanContext datum, CancellationToken cancellationToken)
    {
        using (await m_semaphore.EnterAsync(cancellationToken).ConfigureAwait(false))
        {
            await UnsafeDisconnectOverlayLayoutContainerAsync().ConfigureAwait(false);
        }

        await base.OnUninitializeAsync(primary, datum, cancellationToken).ConfigureAwait(false);
    }

    protected override async ValueTask OnPrimaryChangedAsync(IOutingDataSpanContext oldPrimary, IOutingDataSpanContext newPrimary, CancellationToken cancellationToken)
    {
        await UpdateOverlayForOutingAsync(newPrimary, cancellationToken).ConfigureAwait(false);

        await base.OnPrimaryChangedAsync(oldPrimary, newPrimary, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Null until a primary span has been laid out, and again after disconnection.
    /// </summary>
    public IOverlayLayoutContainer? OverlayLayoutContainer => m_container?.Value;

    public IReadOnlyList<OverlayGroupTag> AvailableOverlayLayouts { get; } = 
    [
        OverlayGroupTags.None,
        OverlayGroupTags.Sport,
        OverlayGroupTags.Track,
        OverlayGroupTags.Timing
    ];

    private OverlayGroupTag m_overlayLayout = OverlayGroupTags.None;
    public OverlayGroupTag OverlayLayout
    {
        get => m_overlayLayout; 
        private set => SetProperty(ref m_overlayLayout, value);
    }

    /// <summary>
    /// Keeps the current layout when the outing is unchanged. For example, an outing already
    /// showing Timing keeps Timing. A different outing gets Track if its type tag is autocross or
    /// circuit, and None otherwise. A null span keeps the layout, clears the outing id and only
    /// disconnects.
    /// </summary>
    private async Task UpdateOverlayForOutingAsync(IOutingDataSpanContext? primarySpan, CancellationToken cancellationToken)
    {
        using var outerSemaphoreGuard = await m_semaphore.EnterAsync(cancellationToken).ConfigureAwait(false);
        
        var overlayLayout = m_overlayLayout;
        if(primarySpan is not null && primarySpan.Outing.Id != m_outingId)
        {
            overlayLayout = primarySpan.Outing.TypeTag == (OutingTypeTag)"com.qualefen.outingtype.autocross" ||
                            primarySpan.Outing.TypeTag == (OutingTypeTag)"com.qualefen.outingtype.circuit" ? 
                OverlayGroupTags.Track : 
                OverlayGroupTags.None;
        }

        m_outingId = primarySpan?.Outing.Id;
        await UnsafeUpdateOverlayLayoutAsync(overlayLayout, primarySpan).ConfigureAwait(false);
    }

    /// <summary>
    /// Callers must hold m_semaphore. Does nothing when no scope is set.
    /// </summary>
    private async Task UnsafeDisconnectOverlayLayoutContainerAsync()
    {
        var oldScope = m_scope;
        if(oldScope is null)
        {
            return;
        }

        var oldContainer = m_container;
        var oldOverlayAnalysisDataProviderRepository = m_overlayAnalysisDataProviderRepository;

        // The fields are cleared before the change notification, so listeners reading
        // OverlayLayoutContainer see null rather than a container that is being torn down.
        m_scope = null;
        m_container = null;
        m_overlayAnalysisDataProviderRepository = null;

        oldContainer!.Value.Disconnect();
        NotifyPropertyChanged(nameof(OverlayLayoutContainer));

        // Async disposal runs in the same order as Dispose: the repository, then the container,
        // then the scope.
        await oldOverlayAnalysisDataProviderRepository!.DisposeAsync().ConfigureAwait(false);
        await oldContainer!.DisposeAsync().ConfigureAwait(false);
        await oldScope.DisposeAsync().ConfigureAwait(false);
    }

    /// <summary>
    /// Callers must hold m_semaphore. With a null span, the old overlay is removed and only
    /// OverlayLayout changes.
    /// </summary>
    private async Task UnsafeUpdateOverlayLayoutAsync(OverlayGroupTag overlayLayout, IOutingDataSpanContext? primarySpan)
    {
        await UnsafeDisconnectOverlayLayoutContainerAsync().ConfigureAwait(false);

        if (primarySpan is not null)
        {
            if (!m_overlayScopeResolver.TryResolve(primarySpan.Outing, out var scope))
            {
                // By this point the old overlay is already disconnected and the fields are null,
                // so a failure leaves no overlay, and OverlayLayout keeps its previous value.
                throw new InvalidOperationException("Overlays are not configured for this outing. Unable to resolve a valid scope.");
            }

            m_scope = scope;
            m_container = scope.Value.GetContainerFactory(overlayLayout).Create(false);
            m_overlayAnalysisDataProviderRepository = m_dataProviderRepositoryFactory.Invoke(primarySpan, AnalysisSession.DatumSpan.Value!);
            m_container.Value.Connect(m_overlayAnalysisDataProviderRepository.Value);

            // Only a non-None layout on paused playback steps the playback forward by one tick,
            // the smallest TimeSpan unit.
            if (overlayLayout != OverlayGroupTags.None && primarySpan.PlaybackController.State == Qualefen.Playback.PlaybackState.Paused)
            {
                primarySpan.PlaybackController.Step(TimeSpan.FromTicks(1));
            }

            NotifyPropertyChanged(nameof(OverlayLayoutContainer));
        }

        OverlayLayout = overlayLayout;
    }

    [RelayCommand]
    public async Task ChangeOverlayLayoutAsync(OverlayGroupTag overlayLayout)
    {
        // A call made while another is still running is dropped rather than queued, so that layout
        // request is lost.
        if(!m_interlocked.TryEnter())
        {
            return;
        }

        try
        {
            using var semaphoreGuard = await m_semaphore.EnterAsync().ConfigureAwait(false);
            await UnsafeUpdateOverlayLayoutAsync(overlayLayout, AnalysisSession.PrimarySpan.Value).ConfigureAwait(false);
        }
        finally
        {
            m_interlocked.Release();
        }
    }
}
