/*
 * Exposes GPS point sequences for drawing one segment: the best outing's path, the outing's path,
 * the segment itself and the whole track. It also has a busy flag, and InitializeAsync is its only
 * asynchronous member.
 */
#region Usings
using GalriRa.Geo.Geodetics;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
#endregion

namespace GalriRa.AnalysisEngine.Coaching.ViewModels;

public interface ICoachingTrajectoriesViewModel
{
    #region Public Properties
    IEnumerable<IGpsPoint> BestOutingTrackSegmentTrajectory { get; }
    IEnumerable<IGpsPoint> OutingTrackSegmentTrajectory { get; }
    IEnumerable<IGpsPoint> TrackSegmentTrajectory { get; }
    IEnumerable<IGpsPoint> TrackTrajectory { get; }

    bool IsBusy { get; }
    #endregion

    #region Public Methods
    Task InitializeAsync(CancellationToken cancellationToken = default);
    #endregion
}
