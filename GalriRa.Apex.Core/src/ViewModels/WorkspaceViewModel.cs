using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.Apex.Core.Controls;
using GalriRa.Apex.Core.DataModels;
using GalriRa.Apex.Core.Extensions;
using GalriRa.Apex.Core.Resources;
using GalriRa.Apex.Core.Services;
using GalriRa.Apex.Core.Windows;
using GalriRa.Apex.Core.Workspace;
using GalriRa.Apps.Sessions;
using GalriRa.Apps.ViewModels;
using GalriRa.Apps.ViewModels.Analysis.Video;
using GalriRa.DataAccess.Documents;
using GalriRa.Persistence.Documents;
using Qualefen;
using Qualefen.Input;
using Qualefen.Threading;
using Autofac;
using Qualefen.Logging;
using Autofac.Features.OwnedInstances;
using System.Diagnostics.CodeAnalysis;

using Interlocked = System.Threading.Interlocked;
namespace GalriRa.Apex.Core.ViewModels
{
    /// <summary>
    /// Top-level view model for a workspace window.
    /// </summary>
    /// <remarks>
    /// This view model has an implicit dependency on multiple contextual <see
    /// cref="GalriRa.AnalysisEngine.Presenter.IAnalysisSession"/>, <see
    /// cref="IWorkspaceContext"/>, and <see
    /// cref="GalriRa.DataAccess.Documents.IOuting"/> instances via DI constructor injection of singleton
    /// services that are sharing the scope.
    /// </remarks>
    public class WorkspaceViewModel : ViewModelBase, IWorkspaceViewModel
    {
        /// <summary>
        /// Temporary synchronous method used to open the video export settings window.
        /// </summary>
        /// <remarks>
        /// This method is a temporary solution as multi-threading issues with Autofac/DI
        /// prevent immediate porting of the command/view model integration model from
        /// Prime to Apex.Core.
        /// </remarks>
        [ExcludeFromCodeCoverage]
        private void OpenExportWindow()
        {
            // If the export window is already open, switch focus to it.
            if (m_application.Windows.FirstOrDefault(w => w is ExportWindow) is ExportWindow exportWindow)
            {
                // Only one export window exists at a time; a second request brings the open one to
                // the front and leaves playback and its settings as they are.
                m_application.ActivateWindow(exportWindow);

                return;
            }

            // Pause playback.
            m_analysisSession.PrimarySpan.Value.PlaybackController.Pause();

            // Create window.
            exportWindow = m_exportWindowFactory(
                new ExportInitialSettings(
                    Outing: m_analysisSession.PrimarySpan.Value.Outing,
                    Lap: m_analysisSession.PrimarySpan.Value.OutingDataSpan.Range.Value,
                    OverlayTag: VideoAnalysisViewModel.PrimaryAnalysisOverlayViewModel.OverlayLayout)
            );

            // Open.
            m_application.OpenWindow(exportWindow);
        }

        private readonly IAnalysisSession m_analysisSession;

        private readonly IApplication m_application;

        private readonly IApplicationOptions m_appOptions;

        private readonly IDialogService m_dialogService;

        private readonly IFileSystemService m_fileSystemService;

        private readonly ILogger m_logger;

        private readonly IWorkspaceContext m_workspaceContext;

        private readonly Func<ExportInitialSettings, ExportWindow>
            m_exportWindowFactory;

        private bool m_isFirstInit;

        private bool m_isDisposed;


#pragma warning disable CS8618
        /// <summary>
        /// Constructor.
        /// </summary>
        public WorkspaceViewModel(
            IAnalysisSession analysisSession,
            IApplication application,
            IApplicationOptions appOptions,
            ICommandFactory commandFactory,
            IDialogService dialogService,
            IFileSystemService fileSystemService,
            IInterlocked interlocked,
            ILogger logger,
            IVideoAnalysisViewModel videoAnalysisViewModel,
            IWorkspaceContext workspaceContext,
            Func<ExportInitialSettings, ExportWindow> exportWindowFactory,
            Lazy<IDispatcher> dispatcher) : base(dispatcher)
        {
            m_analysisSession = analysisSession;
            m_application = application;
            m_appOptions = appOptions;
            m_dialogService = dialogService;
            m_exportWindowFactory = exportWindowFactory;
            m_fileSystemService = fileSystemService;
            m_logger = logger;
            m_workspaceContext = workspaceContext;

            VideoAnalysisViewModel = videoAnalysisViewModel;

            AddChild(VideoAnalysisViewModel);

            // Each command body runs through interlocked, so opening, closing and exporting go
            // through the same gate rather than running side by side against the one workspace
            // context.
            OpenOutingCommand = commandFactory.Create<string>(filePath =>
                interlocked.ExecuteAsync(() => OpenOutingAsync(filePath)));

            // Closing and exporting are only enabled while a primary outing is loaded;
            // WorkspaceContext_PrimaryOuting_ValueChanged refreshes these checks when the outing
            // changes.
            CloseOutingCommand = commandFactory.Create(
                () => interlocked.ExecuteAsync(CloseOutingAsync),
                () => m_workspaceContext.PrimaryOuting.Value != null);

            ExportVideoCommand = commandFactory.Create(
                () => interlocked.Execute(OpenExportWindow),
                () => m_workspaceContext.PrimaryOuting.Value != null);
        }
#pragma warning restore CS8618

        /// <inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            // Guarded by m_isDisposed so a second Dispose call does not unsubscribe twice; the
            // handler is removed here too, so a view model disposed without being uninitialized
            // stops reacting to outing changes.
            if (disposing && !m_isDisposed)
            {
                m_isDisposed = true;

                m_workspaceContext.PrimaryOuting.ValueChanged -= WorkspaceContext_PrimaryOuting_ValueChanged;
            }
        }

        /// <inheritdoc/>
        public string? PrimaryOutingName =>
            m_workspaceContext.PrimaryOuting.Value?.Name.Value;

        /// <inheritdoc/>
        public bool IsPrimaryOutingLoaded =>
            m_workspaceContext.PrimaryOuting.Value != null;

        /// <inheritdoc/>
        public ICommand<string> OpenOutingCommand { get; }

        /// <inheritdoc/>
        public ICommand CloseOutingCommand { get; }

        /// <inheritdoc/>
        public ICommand ExportVideoCommand { get; }

        /// <inheritdoc/>
        public IVideoAnalysisViewModel VideoAnalysisViewModel { get; }


        /// <inheritdoc/>
        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // The session takes the saved settings (unit scheme, domain, time regions) before its
            // first use by the children.
            await m_analysisSession.InitializeAsync(cancellationToken).ConfigureAwait(false);

            // The base initialization completes before events are hooked and the configured outing
            // is loaded.
            await base.OnInitializeAsync(cancellationToken).ConfigureAwait(false);

            // Hook up events.
            m_workspaceContext.PrimaryOuting.ValueChanged += WorkspaceContext_PrimaryOuting_ValueChanged;

            // Open the outing (if one is configured) on initialization.
            if (!Interlocked.Exchange(ref m_isFirstInit, true) &&
                m_appOptions.FilePath is {} filePath)
            {
                // Interlocked.Exchange sets the flag and returns its old value in one step, so the
                // configured file is loaded on the first initialization only, even when the view
                // model is initialized again later.
                await LoadPrimaryOutingAsync(filePath).ConfigureAwait(false);
            }

            // Synchronize command states for currently-known commands with the current state.
            ChangeCanExecutes();
        }

        /// <summary>
        /// Refreshes the enablement of the commands that depend on the primary outing.
        /// </summary>
        private void ChangeCanExecutes()
        {
            CloseOutingCommand.ChangeCanExecute();
            ExportVideoCommand.ChangeCanExecute();
        }

        /// <inheritdoc/>
        protected override async Task OnUninitializeAsync(CancellationToken cancellationToken)
        {
            // Unhooking here pairs with the subscription in OnInitializeAsync, so repeated
            // initialize and uninitialize cycles never stack handlers.
            await base.OnUninitializeAsync(cancellationToken).ConfigureAwait(false);

            // Unhook events.
            m_workspaceContext.PrimaryOuting.ValueChanged -= WorkspaceContext_PrimaryOuting_ValueChanged;
        }


        /// <summary>
        /// Raised on every primary outing change, from loading or from a reset, so command
        /// enablement and the bound name and loaded flag follow the context rather than this view
        /// model's own calls.
        /// </summary>
        private void WorkspaceContext_PrimaryOuting_ValueChanged(
            object? sender,
            ValueChangedEventArgs<IOuting?> e)
        {
            ChangeCanExecutes();

            NotifyPropertyChanged(nameof(PrimaryOutingName));
            NotifyPropertyChanged(nameof(IsPrimaryOutingLoaded));
        }


        /// <summary>
        /// A null path means the caller wants the picker; a null result from the picker means the
        /// user cancelled, which is logged at debug level and is not an error.
        /// </summary>
        private async Task OpenOutingAsync(string? filePath)
        {
            // Pop the file picker (if no path is provided).
            if (filePath == null)
            {
                filePath = await m_fileSystemService.PromptForFileLocationAsync(null).ConfigureAwait(false);
            }

            // Confirm that a filepath is provided.
            if (filePath == null)
            {
                m_logger.Log(LogSeverity.Debug, "Picker closed without selecting an outing file.");

                return;
            }

            // Load.
            await LoadPrimaryOutingAsync(filePath).ConfigureAwait(false);
        }

        /// <summary>
        /// Closing resets the whole workspace context; the change event then disables the
        /// outing-dependent commands.
        /// </summary>
        private Task CloseOutingAsync() =>
            m_workspaceContext.ResetAsync();

        /// <summary>
        /// Load failures never leave this method: the exception is caught, the loading popup is
        /// always dismissed first, and only then is the error shown to the user.
        /// </summary>
        private async Task LoadPrimaryOutingAsync(string filePath)
        {
            // Show loading popup.
            m_dialogService.ShowLoadingPopupAsync();

            Exception? exception = null;

            try
            {
                await m_workspaceContext.LoadPrimaryOutingAsync(filePath).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                // The exception is held rather than shown in the catch so the loading popup is
                // gone before the error dialog appears.
                exception = e;
            }
            finally
            {
                // Hide loading popup.
                await m_dialogService.DismissLoadingPopupAsync().ConfigureAwait(false);

                // Display errors, if any.
                if (exception != null)
                {
                    m_dialogService.ShowNonFatalErrorDialogAsync(exception, Strings.Error_CannotLoadOuting_Title);
                }
            }

            // Notify generic info.
            NotifyPropertyChanged(nameof(PrimaryOutingName));
        }
    }
}
