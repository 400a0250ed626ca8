/*
 * Reasons carried by a failed consistency calculation, so callers can tell which check or matching
 * step failed.
 */
namespace GalriRa.AnalysisEngine.Coaching.Exceptions;

public enum ConsistencyCalculationFailureReason
{
    Unknown,
    NoFastestLap,
    NoLaps,
    OnlyFastestLap,
    FailedToApplyTrack,
    NoTrack,
    NoTrackSegments,
    NoPrimaryTimeRegions,
    NoSecondaryTimeRegions,
    NoStraightOrCornerSegmentsInSecondaryTimeRegions,
    TrackMismatch,
}
