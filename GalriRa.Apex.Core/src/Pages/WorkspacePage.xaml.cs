/*
 * Hosts a dock layout and a video view, and attaches a drag-and-drop behaviour to the dock layout
 * whose dropped-file command binds to the view model's OpenOutingCommand. The behaviour comes from
 * a factory resolved through the app's dependency service, and it follows the page's binding
 * context.
 */
using System.Diagnostics.CodeAnalysis;
using GalriRa.Apex.Core.Controls;
using GalriRa.Apex.Core.ViewModels;
using GalriRa.Apps.ViewModels.Analysis;
using GalriRa.Tags.Overlays.Schema;
using Qualefen;
using Qualefen.Input;
using Qualefen.Services;
using Microsoft.Maui.Controls;

namespace GalriRa.Apex.Core.Pages
{
    [ExcludeFromCodeCoverage]
    public partial class WorkspacePage : ContentPage, IDisposable
    {
        private readonly Controls.IMp4FileDragDropBehaviour m_mp4FileDragDropBehaviour;

        public WorkspacePage()
        {
            Mp4FileDragDropBehaviourFactory mp4FileDragDropBehaviourFactory = (App.Current.DependencyService as IDependencyService).Resolve<Mp4FileDragDropBehaviourFactory>();

            InitializeComponent();

            // The factory runs only after InitializeComponent, because that call creates
            // m_dockLayout from the XAML.
            m_mp4FileDragDropBehaviour = mp4FileDragDropBehaviourFactory.Invoke(m_dockLayout);
            // This path resolves against the behaviour's own BindingContext, which
            // OnBindingContextChanged keeps equal to the page's.
            m_mp4FileDragDropBehaviour.SetBinding(Mp4FileDragDropBehaviour.Mp4FileDroppedCommandProperty, new Binding(nameof(WorkspaceViewModel.OpenOutingCommand)));
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag means repeated Dispose calls dispose the video view once, and a false
            // disposing argument does nothing.
            if (disposing && !m_isDisposed)
            {
                m_isDisposed = true;
                m_videoView.Dispose();
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            m_mp4FileDragDropBehaviour.BindingContext = BindingContext;
        }

        private bool m_isDisposed;
    }
}
