using System;
using System.Diagnostics.CodeAnalysis;
using GalriRa.Apex.Core.Services;
using CommunityToolkit.Mvvm.Input;
using Qualefen.Threading;

namespace GalriRa.Apex.Core.ViewModels.DeveloperTesting;

/// <summary>
/// View model for the testing page used to test dialog presentation.
/// </summary>
[ExcludeFromCodeCoverage]
public partial class DialogsTestingViewModel : IDisposable
{
    private readonly IDialogService m_dialogService;

    private readonly ICancellationSynchronizer m_loadingDialogCancellationSynchronizer;

    private bool m_isDisposed;


    /// <summary>
    /// Constructor.
    /// </summary>
    public DialogsTestingViewModel(
        IDialogService dialogService,
        ICancellationSynchronizer loadingDialogCancellationSynchronizer)
    {
        m_dialogService = dialogService;

        m_loadingDialogCancellationSynchronizer = loadingDialogCancellationSynchronizer;
    }


    /// <inheritdoc/>
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Virtual method called by <see cref="Dispose()"/> and the destructor.
    /// </summary>
    /// <param name="disposing"><see langword="true"/> when disposing; <see langword="false"/> when finalizing (garbage collecting).</param>
    protected virtual void Dispose(bool disposing)
    {
        // Disposing the test page always dismisses the loading popup, so a popup left open from
        // this page does not outlive it.
        if (disposing && !m_isDisposed)
        {
            m_isDisposed = true;

            // ReSharper disable once AssignmentIsFullyDiscarded
            m_dialogService.DismissLoadingPopupAsync();
        }
    }


    /// <summary>
    /// The popup task is not awaited, so the command returns at once and the popup stays until
    /// dismissed.
    /// </summary>
    [RelayCommand]
    private void ShowLoadingDialog()
    {
        // ReSharper disable once AssignmentIsFullyDiscarded
        m_dialogService.ShowLoadingPopupAsync();
    }

    [RelayCommand]
    private void DismissLoadingDialog()
    {
        // ReSharper disable once AssignmentIsFullyDiscarded
        m_dialogService.DismissLoadingPopupAsync();
    }

    [RelayCommand]
    private void ShowThenDismissLoadingDialog()
    {
        // Any earlier timed popup's token source is cancelled before a new one is made, so only
        // the latest timer governs the popup.
        var cancellationTokenSource = m_loadingDialogCancellationSynchronizer.CancelAndCreate();

        // Cancellation after 5 seconds is what closes this popup; no explicit dismiss call is
        // made.
        cancellationTokenSource.CancelAfter(TimeSpan.FromSeconds(5));

        // ReSharper disable once AssignmentIsFullyDiscarded
        m_dialogService.ShowLoadingPopupAsync(cancellationTokenSource.Token);
    }
}
