/*
 * Flag values are powers of two, so errors combine: PrimaryTrackNotFound plus TrackMismatch gives
 * 5.
 */
namespace GalriRa.AnalysisEngine.Presenter.Tracks;

[Flags]
public enum AnalysisTrackErrorStates
{
    None = 0,
    PrimaryTrackNotFound = 1,
    DatumTrackNotFound = 2,
    TrackMismatch = 4,
    FailedToApplyPrimaryTrack = 8,
    FailedToApplyDatumTrack = 16
}
