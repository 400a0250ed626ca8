/*
 * Declares asynchronous dialog operations: showing and dismissing a loading popup, and reporting
 * non-fatal errors either from an exception or from an optional title and message.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.Apex.Core.Services
{
    public interface IDialogService
    {
        Task ShowLoadingPopupAsync(CancellationToken cancellationToken = default);

        Task DismissLoadingPopupAsync();

        Task ShowNonFatalErrorDialogAsync(Exception exception, string? title = default, CancellationToken cancellationToken = default);

        Task ShowNonFatalErrorDialogAsync(string? title = default, string? message = default, CancellationToken cancellationToken = default);
    }
}
