/*
 * Builds a weighted time region view model from a time region; isBest defaults to false.
 */
using Qualefen.TimeRegions;

namespace GalriRa.AnalysisEngine.Presenter.ViewModels;

public delegate IWeightedTimeRegionViewModel WeightedTimeRegionViewModelFactory(
	ITimeRegion timeRegion,
	bool isBest = false
);
