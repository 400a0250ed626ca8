/*
 * Describes the export page's state and commands: a preview video analysis view model, progress
 * and a remaining-time estimate while exporting, the destination, and the laps and clip region
 * that choose what is exported. It also holds the overlay type, the outing duration and an
 * estimated export size.
 */
using GalriRa.Apps.ViewModels.Analysis.Video;
using GalriRa.Apex.Core.DataModels;
using GalriRa.Apex.Core.Enums;
using GalriRa.Tags.Overlays.Schema;
using Autofac.Features.OwnedInstances;
using Qualefen.ViewModels;
using CommunityToolkit.Mvvm.Input;
using System.Collections.Generic;
using System.ComponentModel;
using System;

namespace GalriRa.Apex.Core.ViewModels.Pages
{
    /// <summary>
    /// The factory returns an Autofac Owned instance, so the caller disposes it and releases the
    /// view model's dependencies with it.
    /// </summary>
    public delegate Owned<IExportViewModel> ExportViewModelFactory(ExportInitialSettings exportInitialSettings);

    public interface IExportViewModel: IInitializableViewModel, INotifyPropertyChanged
    {
        bool IsInitialised { get; }

        IVideoAnalysisViewModel VideoAnalysisViewModel { get; }

        bool IsExporting { get; }

        bool IsComplete { get; }

        double Progress { get; }

        TimeSpan? EstimatedExportTimeRemaining { get; }
        
        string ExportDestination { get; }

        IReadOnlyList<LapItem> OutingLaps { get; }

        /// <summary>
        /// SelectedLaps is a settable, mutable List, while OutingLaps is read-only.
        /// </summary>
        List<LapItem> SelectedLaps { get; set; }

        ClipRegion ClipRegion { get; set; }

        OverlayGroupTag OverlayType { get; set; }

        TimeSpan OutingDuration { get; }

        long EstimatedExportSize { get; }

        IAsyncRelayCommand CancelExportCommand { get; }
    
        IAsyncRelayCommand RunExportCommand { get; }

        IRelayCommand OpenFolderCommand { get; }

        IRelayCommand CloseCommand { get; }

        IRelayCommand PausePreviewPlaybackCommand { get; }
    }
}
