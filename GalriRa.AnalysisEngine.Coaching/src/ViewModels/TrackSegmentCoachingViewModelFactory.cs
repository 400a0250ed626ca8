/*
 * Delegate that builds a segment coaching view from one consistency result and an outing coaching
 * context, so callers can create views without naming a concrete type.
 */
using GalriRa.AnalysisEngine.Coaching.Contexts;
using GalriRa.AnalysisEngine.Coaching.TimeRegions;

namespace GalriRa.AnalysisEngine.Coaching.ViewModels
{
    public delegate ITrackSegmentCoachingViewModel TrackSegmentCoachingViewModelFactory(TrackSegmentConsistencyResult trackSegmentConsistencyResult,
                                                                                        IOutingCoachingContext outingCoachingContext);
}
