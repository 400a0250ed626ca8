/*
 * Initializable workspace view model: primary outing name and load state, commands to open an
 * outing from a string argument, close it and export video, plus the video analysis view model.
 */
using GalriRa.Apps.ViewModels.Analysis.Video;
using Qualefen.Input;
using Qualefen.ViewModels;
using System.ComponentModel;

namespace GalriRa.Apex.Core.ViewModels;

public interface IWorkspaceViewModel : IInitializableViewModel, INotifyPropertyChanged
{
    string? PrimaryOutingName { get; }

    bool IsPrimaryOutingLoaded { get; }

    ICommand<string> OpenOutingCommand { get; }

    ICommand CloseOutingCommand { get; }

    ICommand ExportVideoCommand { get; }

    IVideoAnalysisViewModel VideoAnalysisViewModel { get; }
}
