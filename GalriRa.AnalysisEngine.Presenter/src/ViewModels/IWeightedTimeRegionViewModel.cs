using System.ComponentModel;
using Qualefen.TimeRegions;

namespace GalriRa.AnalysisEngine.Presenter.ViewModels;

/// <summary>
/// A weighted time region for display; the selection raises change notifications.
/// </summary>
public interface IWeightedTimeRegionViewModel : IWeightedTimeRegion, INotifyPropertyChanged
{
}
