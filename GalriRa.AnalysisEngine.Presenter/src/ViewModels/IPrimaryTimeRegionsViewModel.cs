using Qualefen.Input;
using Qualefen.ViewModels;
using Qualefen.TimeRegions;

namespace GalriRa.AnalysisEngine.Presenter.ViewModels;

/// <summary>
/// Holds the time regions for the primary and datum outings and the selection on each side. Each
/// Selected property has a command that runs when it changes, and the command receives the selected
/// IWeightedTimeRegion. The selections are nullable, so nothing may be selected.
/// </summary>
public interface IPrimaryTimeRegionsViewModel : IAnalysisBaseViewModel
{
    /// <summary>
    /// Gets the collection of the primary time regions.
    /// </summary>
    IEnumerable<IWeightedTimeRegionViewModel> PrimaryTimeRegions { get; }

    /// <summary>
    /// Gets the collection of the datum time regions.
    /// </summary>
    IEnumerable<IWeightedTimeRegionViewModel> DatumTimeRegions { get; }

    /// <summary>
    /// Sets or gets the instance of `WeightedTimeRegionViewModel` which is selected from the `PrimaryTimeRegions`
    /// property.
    /// </summary>
    IWeightedTimeRegionViewModel? SelectedPrimaryTimeRegion { get; set; }

    /// <summary>
    /// Sets or gets the instance of `WeightedTimeRegionViewModel` which is selected from the
    /// `DatumTimeRegions` property.
    /// </summary>
    IWeightedTimeRegionViewModel? SelectedDatumTimeRegion { get; set; }

    /// <summary>
    /// Gets the command executed when the `SelectedPrimaryTimeRegion` property was changed.
    /// </summary>
    ICommand<IWeightedTimeRegion> SelectedPrimaryTimeRegionChangedCommand { get; }

    /// <summary>
    /// Gets the command executed when the `SelectedDatumTimeRegion` property was changed.
    /// </summary>
    ICommand<IWeightedTimeRegion> SelectedDatumTimeRegionChangedCommand { get; }
}
