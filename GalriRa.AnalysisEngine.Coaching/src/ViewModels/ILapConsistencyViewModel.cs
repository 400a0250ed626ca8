/*
 * A lap consistency view model that exposes the per-lap results together with a failure flag and
 * an optional failure reason.
 */
#region Usings
using GalriRa.AnalysisEngine.Coaching.Exceptions;
using GalriRa.AnalysisEngine.Coaching.TimeRegions;
using System.Collections.Generic;
#endregion

namespace GalriRa.AnalysisEngine.Coaching.ViewModels;

public interface ILapConsistencyViewModel : ICoachingViewModelBase
{
    IReadOnlyList<LapConsistencyResult> LapConsistencyResults { get; }
    bool HasFailed { get; }
    ConsistencyCalculationFailureReason? FailureReason { get; }
}
