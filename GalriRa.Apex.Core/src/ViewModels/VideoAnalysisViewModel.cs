/*
 * Specializes the shared video analysis view model for analysing a single outing. It creates and
 * owns one overlay view model for the primary video and registers it as a child, so it follows
 * this view model's initialization. It releases that overlay once on disposal. The datum video and
 * datum overlay are reported as null.
 */
using System;
using GalriRa.AnalysisEngine.Presenter;
using GalriRa.AnalysisEngine.Presenter.ViewModels;
using GalriRa.Apps.ViewModels.Analysis;
using GalriRa.Apps.ViewModels.Analysis.Video;
using Autofac.Features.OwnedInstances;
using Qualefen.Logging;
using Qualefen.Threading;

namespace GalriRa.Apex.Core.ViewModels;

public class VideoAnalysisViewModel :

    GalriRa.Apps.ViewModels.Analysis.Video.VideoAnalysisViewModel
{
    private readonly Owned<GalriRa.Apps.ViewModels.Analysis.IAnalysisOverlayViewModel> m_primaryAnalysisOverlayViewModel;

    private bool m_isDisposed;

    public VideoAnalysisViewModel(
        AnalysisOverlayViewModelFactory analysisOverlayViewModelFactory,
        IPrimaryVideoViewModel primaryVideoViewModel,
        IPlaybackViewModel playbackViewModel,

        Lazy<IAnalysisSession> analysisSession,
        Lazy<IDispatcher> dispatcher,
        Lazy<ILogger> logger,
        Func<ISemaphoreSlim> semaphoreSlimFactory,
        Func<ICancellationSynchronizer> cancellationSynchronizerFactory) :

        base(
            primaryVideoViewModel,
            playbackViewModel,
            analysisSession,
            dispatcher,
            logger,
            semaphoreSlimFactory,
            cancellationSynchronizerFactory)
    {
        // The owned instance is held for the lifetime of this view model and released only in
        // Dispose.
        m_primaryAnalysisOverlayViewModel = analysisOverlayViewModelFactory.Invoke(false);
        // The cast is needed because AddChild takes the initializable interface, not the overlay
        // interface.
        AddChild((Qualefen.ViewModels.IInitializableViewModel)PrimaryAnalysisOverlayViewModel);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && !m_isDisposed)
        {
            m_isDisposed = true;
            // The m_isDisposed guard means repeated Dispose calls release the overlay only once.
            m_primaryAnalysisOverlayViewModel.Dispose();
        }

        base.Dispose(disposing);
    }

    public override GalriRa.Apps.ViewModels.Analysis.IAnalysisOverlayViewModel PrimaryAnalysisOverlayViewModel => m_primaryAnalysisOverlayViewModel.Value;

    /// <summary>
    /// Apex analyses one outing at a time, with no datum outing to compare against.
    /// </summary>
    public override IDatumVideoViewModel DatumVideoViewModel => null!;

    /// <summary>
    /// For the same reason, callers receive null here despite the non-nullable type.
    /// </summary>
    public override GalriRa.Apps.ViewModels.Analysis.IAnalysisOverlayViewModel DatumAnalysisOverlayViewModel => null!;
}
