/*
 * Contract for a disposable coaching view that lists consistency results across track segments,
 * with a failure flag and a nullable failure reason.
 */
using System;
using System.Collections.Generic;
using GalriRa.AnalysisEngine.Coaching.Exceptions;
using GalriRa.AnalysisEngine.Coaching.TimeRegions;

namespace GalriRa.AnalysisEngine.Coaching.ViewModels
{
    public interface ITrackSegmentConsistencyViewModel : ICoachingViewModelBase, IDisposable
    {
        IReadOnlyList<TrackSegmentConsistencyResult> TrackSegmentConsistencyResults { get; }

        bool HasFailed { get; }

        ConsistencyCalculationFailureReason? FailureReason { get; }
    }
}
