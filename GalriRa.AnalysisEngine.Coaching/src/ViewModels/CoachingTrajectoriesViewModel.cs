/*
 * Supplies the map trajectories for one track segment's consistency result. The segment's own GPS
 * points are projected lazily on the first read of TrackSegmentTrajectory and cached as an array.
 * InitializeAsync asks the coaching context for this result's trajectories. It drains the outing
 * and best-lap outing segment trajectories into arrays one after the other, then assigns all three
 * bindable properties, with IsBusy true throughout. Because the properties are assigned only after
 * both streams complete, a cancellation or failure leaves them as they were, while IsBusy still
 * returns to false.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Coaching.Contexts;
using GalriRa.AnalysisEngine.Coaching.TimeRegions;
using GalriRa.Geo.Geodetics;
using Qualefen.Extensions;
using Qualefen.Presentation;
using Qualefen.Threading;
using Qualefen.Attributes;

namespace GalriRa.AnalysisEngine.Coaching.ViewModels;

[SuppressMessage("Design", "CA1001:Types that have disposable fields should themselves be disposable", Justification = "View models are disposable")]
public class CoachingTrajectoriesViewModel : NotificationObject, ICoachingTrajectoriesViewModel
{
    #region Fields

    private readonly TrackSegmentConsistencyResult m_trackSegmentConsistencyRecord;
    private readonly IOutingCoachingContext m_outingCoachingContext;
    private readonly Lazy<IEnumerable<IGpsPoint>> m_trackSegmentTrajectory;

    private bool m_isBusy;
    private IEnumerable<IGpsPoint>? m_trackTrajectory;
    private IEnumerable<IGpsPoint>? m_outingTrackSegmentTrajectory;
    private IEnumerable<IGpsPoint>? m_bestOutingTrackSegmentTrajectory;

    #endregion

    #region Constructors and destructors

    public CoachingTrajectoriesViewModel(
        TrackSegmentConsistencyResult trackSegmentConsistencyResult,
        IOutingCoachingContext outingCoachingContext, 
        [ValidatedNotNull] Lazy<IDispatcher> dispatcher)
        : base(dispatcher)
    {
        m_trackSegmentConsistencyRecord = trackSegmentConsistencyResult;
        m_outingCoachingContext = outingCoachingContext.ThrowIfNull();

        // ToArray inside the Lazy means the projection runs once, so repeated enumeration by the
        // view does not walk the segment points again.
        m_trackSegmentTrajectory = new Lazy<IEnumerable<IGpsPoint>>(
            () => trackSegmentConsistencyResult.TrackSegment
                .Points
                .Select(p => p.GpsPoint)
                .ToArray());
    }

    #endregion

    #region ICoachingTrajectoriesViewModel Members

    public IEnumerable<IGpsPoint> TrackSegmentTrajectory => m_trackSegmentTrajectory.Value;

    public IEnumerable<IGpsPoint>? TrackTrajectory
    {
        get => m_trackTrajectory;
        private set => SetProperty(ref m_trackTrajectory, value);
    }

    public IEnumerable<IGpsPoint>? OutingTrackSegmentTrajectory
    {
        get => m_outingTrackSegmentTrajectory;
        private set => SetProperty(ref m_outingTrackSegmentTrajectory, value);
    }

    public IEnumerable<IGpsPoint>? BestOutingTrackSegmentTrajectory
    {
        get => m_bestOutingTrackSegmentTrajectory;
        private set => SetProperty(ref m_bestOutingTrackSegmentTrajectory, value);
    }

    public bool IsBusy
    {
        get => m_isBusy;
        private set => SetProperty(ref m_isBusy, value);
    }

    public async Task InitializeAsync(
        CancellationToken cancellationToken = default)
    {
        try
        {
            IsBusy = true;

            // The token passed here is the same one used to drain both streams below, so a single
            // cancellation stops the whole load.
            var trajectories = m_outingCoachingContext.GetTrajectories(m_trackSegmentConsistencyRecord, cancellationToken);

            // The awaits are sequential: the best-lap stream is read only after the outing stream
            // has been fully consumed.
            var outingPoints = await trajectories.OutingTrackSegmentTrajectory.ToArrayAsync(cancellationToken).ConfigureAwait(false);
            var bestLapOutingPoints = await trajectories.BestLapOutingTrackSegmentTrajectory.ToArrayAsync(cancellationToken).ConfigureAwait(false);
            
            // The track trajectory is stored as returned and is not materialized, unlike the two
            // segment trajectories.
            TrackTrajectory = trajectories.TrackTrajectory;
            OutingTrackSegmentTrajectory = outingPoints;
            BestOutingTrackSegmentTrajectory = bestLapOutingPoints;
        }
        finally
        {
            // This runs on cancellation or exception as well, so the busy flag is cleared while
            // the exception still reaches the caller.
            IsBusy = false;
        }
    }

    #endregion
}
