/*
 * Extends the shared analysis overlay view model, which has the same name in another namespace,
 * with a command and a method that switch the overlay layout by tag.
 */
using GalriRa.Apps.ViewModels.Analysis;
using GalriRa.Tags.Overlays.Schema;
using CommunityToolkit.Mvvm.Input;
using System.Threading.Tasks;

namespace GalriRa.Apex.Core.ViewModels;

public interface IAnalysisOverlayViewModel : GalriRa.Apps.ViewModels.Analysis.IAnalysisOverlayViewModel
{
    IAsyncRelayCommand<OverlayGroupTag> ChangeOverlayLayoutCommand { get; }

    Task ChangeOverlayLayoutAsync(OverlayGroupTag overlayLayout);
}
