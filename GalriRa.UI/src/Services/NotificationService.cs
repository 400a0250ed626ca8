using GalriRa.UI.Abstraction.Contexts;
using GalriRa.UI.Abstraction.Services;
using GalriRa.UI.Controls;
using GalriRa.UI.Dialogs;
using GalriRa.UI.Styles.Controls;
using GalriRa.UI.Styles.Dialogs;
using Qualefen.Extensions;
using Qualefen.Threading;
using Interlocked = System.Threading.Interlocked;

namespace GalriRa.UI.Services;

/// <summary>
/// Infrastructure service providing information messages, confirmation dialogs, and busy
/// indicators via a standardized style across the application.
/// </summary>
/// <seealso cref="INotificationService"/>
public class NotificationService : INotificationService
{
    private readonly LoadingContextFactory m_loadingContextFactory;
    private readonly ModalTextDialogOptionFactory m_modalTextDialogOptionFactory;
    private readonly IDispatcher m_dispatcher;
    private readonly Func<IModalTextDialog> m_modalTextDialogFactory;
    private readonly Func<IModalProgressIndicator> m_modalProgressIndicatorFactory;
    private readonly Style m_modalTextDialogStyle;
    private readonly Style m_modalProgressIndicatorStyle;

    /// <summary>
    /// Initializes a new instance of the <see cref="NotificationService"/> class.
    /// </summary>
    /// <param name="loadingContextFactory">
    /// Factory creating contexts for showing busy indicators, not <c>null</c>.
    /// </param>
    /// <param name="modalTextDialogOptionFactory">
    /// Factory creating modal text dialog options, not <c>null</c>.
    /// </param>
    /// <param name="dispatcher">Service responsible for UI thread mus handling, not <c>null</c>.</param>
    /// <param name="modalTextDialogFactory">Factory creating new modal text dialogs, not <c>null</c>.</param>
    /// <param name="modalProgressIndicatorFactory">
    /// Factory creating new modal progress indicator, not <c>null</c>.
    /// </param>
    /// <param name="modalTextDialogStyle">
    /// Style to use for displaying modal text dialogs - should be <see cref="ModalTextDialog"/> type.
    /// </param>
    /// <param name="modalProgressIndicatorStyle">
    /// Style to use for displaying modal progress indicators - should be <see cref="ModalProgressIndicator"/> type.
    /// </param>
    public NotificationService(LoadingContextFactory loadingContextFactory,
                               ModalTextDialogOptionFactory modalTextDialogOptionFactory,
                               IDispatcher dispatcher,
                               Func<IModalTextDialog> modalTextDialogFactory,
                               Func<IModalProgressIndicator> modalProgressIndicatorFactory,
                               Style modalTextDialogStyle = null,
                               Style modalProgressIndicatorStyle = null)
    {
        m_loadingContextFactory = loadingContextFactory.ThrowIfNull(nameof(loadingContextFactory));
        m_modalTextDialogOptionFactory = modalTextDialogOptionFactory.ThrowIfNull(nameof(modalTextDialogOptionFactory));
        m_dispatcher = dispatcher.ThrowIfNull(nameof(dispatcher));
        m_modalTextDialogFactory = modalTextDialogFactory.ThrowIfNull(nameof(modalTextDialogFactory));
        m_modalProgressIndicatorFactory = modalProgressIndicatorFactory.ThrowIfNull(nameof(modalProgressIndicatorFactory));

        // A missing style falls back to the library default; the cast yields null if the
        // dictionary entry is not a Style, and that null is then applied to every dialog.
        modalTextDialogStyle ??= new ModalTextDialogStylesDictionary()["DefaultModalTextDialogStyle"] as Style;
        modalProgressIndicatorStyle ??= new ModalProgressIndicatorDictionary()["DefaultModalProgressIndicatorStyle"] as Style;
        m_modalTextDialogStyle = modalTextDialogStyle;
        m_modalProgressIndicatorStyle = modalProgressIndicatorStyle;
    }

    /// <inheritdoc/>
    public void Notify(string message)
    {
        // The title-less overload passes a null title, which CreateModalTextDialog treats as "no
        // title shown".
        message.ThrowIfNullOrWhiteSpace(nameof(message));
        CreateAndShowNotification(null, message);
    }

    /// <inheritdoc/>
    public void Notify(string title, string message)
    {
        message.ThrowIfNullOrWhiteSpace(nameof(message));
        title.ThrowIfNullOrWhiteSpace(nameof(title));
        CreateAndShowNotification(title, message);
    }

    /// <inheritdoc/>
    public Task NotifyAsync(string title, string message, string confirmText = null)
    {
        title.ThrowIfNullOrWhiteSpace(nameof(title));
        message.ThrowIfNullOrWhiteSpace(nameof(message));
        // Each null text falls back to a localized resource, so callers only pass text they want
        // to override.
        confirmText ??= Resources.NotificationService_Ok;

        // The task completes only when the user picks the option, not when the dialog is shown.
        TaskCompletionSource<object> taskCompletionSource = new TaskCompletionSource<object>();
        // Guard flag: 0 until the first option callback runs, then 1.
        int resource = 0;
        IModalTextDialog modalTextDialog = CreateModalTextDialog(title, message);
        modalTextDialog.DialogOptions = new[]
        {
            m_modalTextDialogOptionFactory(confirmText, modalTextDialog, () =>
            {
                // Exchange makes completion happen once even if the option callback fires
                // repeatedly or from several threads.
                if (Interlocked.Exchange(ref resource, 1) == 0)
                    taskCompletionSource.TrySetResult(null);
            })
        };

        // Showing must happen on the UI thread; CallOrInvoke is used so callers on any thread can
        // await the result.
        m_dispatcher.CallOrInvoke(() => modalTextDialog.Show = true);
        return taskCompletionSource.Task;
    }

    /// <inheritdoc/>
    public Task<bool> ConfirmAsync(string message, string title = null, string confirmText = null,
                                   string cancelText = null)
    {
        // Unlike NotifyAsync, title may be null here, giving a dialog with no title.
        message.ThrowIfNullOrWhiteSpace(nameof(message));
        confirmText ??= Resources.NotificationService_Ok;
        cancelText ??= Resources.NotificationService_Cancel;
        TaskCompletionSource<bool> taskCompletionSource = new TaskCompletionSource<bool>();
        IModalTextDialog modalTextDialog = CreateModalTextDialog(title, message);
        // Shared by both options, so whichever is picked first decides the result and later picks
        // are ignored.
        int resource = 0;

        // Cancel is listed before confirm, which fixes the order the options are presented in.
        modalTextDialog.DialogOptions = new[]
        {
            TextOption(cancelText, false),
            TextOption(confirmText, true)
        };

        m_dispatcher.CallOrInvoke(() => modalTextDialog.Show = true);
        return taskCompletionSource.Task;

        // Local helper: each option captures its own result value but shares the dialog, task
        // source and guard.
        IDialogOption TextOption(string title, bool result)
        {
            return m_modalTextDialogOptionFactory(title, modalTextDialog, () =>
            {
                if (Interlocked.Exchange(ref resource, 1) == 0)
                    taskCompletionSource.TrySetResult(result);
            });
        }
    }

    /// <inheritdoc/>
    public ILoadingContext ShowLoading(string message)
    {
        message.ThrowIfNullOrWhiteSpace(nameof(message));

        IModalProgressIndicator modalProgressIndicator = m_modalProgressIndicatorFactory();
        // Indeterminate because no progress value is ever reported through this method.
        modalProgressIndicator.IsIndeterminate = true;
        modalProgressIndicator.Style = m_modalProgressIndicatorStyle;
        modalProgressIndicator.ProgressDescription = message;

        m_dispatcher.CallOrInvoke(() => modalProgressIndicator.Show = true);
        // The returned context owns the indicator; closing it is left to the context.
        return m_loadingContextFactory(modalProgressIndicator);
    }

    /// <summary>
    /// Creates a new modal text dialog.
    /// </summary>
    /// <param name="title">Title for the dialog, or <c>null</c> if no title should be shown.</param>
    /// <param name="message">Message content of the dialog.</param>
    /// <returns>Modal dialog ready to show.</returns>
    private IModalTextDialog CreateModalTextDialog(string title, string message)
    {
        // A fresh dialog from the factory on every call, so concurrent notifications never share
        // state.
        IModalTextDialog modalTextDialog = m_modalTextDialogFactory();
        modalTextDialog.Title = title;
        modalTextDialog.ContentText = message;
        modalTextDialog.Style = m_modalTextDialogStyle;
        return modalTextDialog;
    }

    /// <summary>
    /// Creates a new notification (modal text dialog with "ok" option) and shows it.
    /// </summary>
    private void CreateAndShowNotification(string title, string message)
    {
        IModalTextDialog modalTextDialog = CreateModalTextDialog(title, message);
        modalTextDialog.DialogOptions = new[]
        {
            m_modalTextDialogOptionFactory(Resources.NotificationService_Ok, modalTextDialog, null)
        };

        m_dispatcher.CallOrInvoke(() => modalTextDialog.Show = true);
    }
}
