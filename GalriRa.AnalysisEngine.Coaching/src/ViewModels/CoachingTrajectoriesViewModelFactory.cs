/*
 * Factory delegate that builds a trajectory view model for one segment result, together with the
 * coaching context that can supply trajectories.
 */
#region Usings
using GalriRa.AnalysisEngine.Coaching.Contexts;
using GalriRa.AnalysisEngine.Coaching.TimeRegions;
#endregion

namespace GalriRa.AnalysisEngine.Coaching.ViewModels;

public delegate ICoachingTrajectoriesViewModel CoachingTrajectoriesViewModelFactory(TrackSegmentConsistencyResult trackSegmentConsistencyResult, IOutingCoachingContext outingCoachingContext);
