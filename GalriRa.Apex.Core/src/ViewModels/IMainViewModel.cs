/*
 * Initializable top-level view model that exposes whether the application is locked and the
 * workspace view model.
 */
using Qualefen.ViewModels;
using System.ComponentModel;

namespace GalriRa.Apex.Core.ViewModels
{
    public interface IMainViewModel : IInitializableViewModel, INotifyPropertyChanged
    {
        bool IsApplicationLocked { get; }

        IWorkspaceViewModel WorkspaceViewModel { get; }
    }
}
