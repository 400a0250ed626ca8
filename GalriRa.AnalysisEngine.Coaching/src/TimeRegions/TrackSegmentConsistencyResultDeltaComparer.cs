/*
 * Orders consistency results by ascending Delta, which puts the most negative deltas, where the
 * lap lost the most time, first.
 */
#region Usings
using System.Collections.Generic;
#endregion

namespace GalriRa.AnalysisEngine.Coaching.TimeRegions;

public class TrackSegmentConsistencyResultDeltaComparer : IComparer<TrackSegmentConsistencyResult>
{
    #region IComparer Implementation
    public int Compare(TrackSegmentConsistencyResult x, TrackSegmentConsistencyResult y) => x.Delta.CompareTo(y.Delta);
    #endregion
}
