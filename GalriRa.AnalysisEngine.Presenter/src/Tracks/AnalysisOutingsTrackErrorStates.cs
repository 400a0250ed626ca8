/*
 * Immutable snapshot pairing the primary and datum outings with the track error flags computed for
 * them. Either outing may be null, which is what the session stores after clearing a side.
 */
using GalriRa.DataAccess.Documents;
using GalriRa.Geo.Tracks;

namespace GalriRa.AnalysisEngine.Presenter.Tracks
{
    public class AnalysisOutingsTrackErrorStates : IAnalysisOutingsTrackErrorStates
    {
        public AnalysisOutingsTrackErrorStates(IOuting? primaryOuting, IOuting? datumOuting, AnalysisTrackErrorStates analysisTrackStates)
        {
            PrimaryOuting = primaryOuting;
            DatumOuting = datumOuting;
            TrackErrorStates = analysisTrackStates;
        }

        public IOuting? PrimaryOuting { get; }

        public IOuting? DatumOuting { get; }

        public AnalysisTrackErrorStates TrackErrorStates { get; }
    }
}
