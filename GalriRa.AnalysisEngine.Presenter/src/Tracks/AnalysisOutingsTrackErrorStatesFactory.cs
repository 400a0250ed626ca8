/*
 * Builds an IAnalysisOutingsTrackErrorStates from optional primary and datum outings and a set of
 * error flags.
 */
using GalriRa.DataAccess.Documents;

namespace GalriRa.AnalysisEngine.Presenter.Tracks;

public delegate IAnalysisOutingsTrackErrorStates AnalysisOutingsTrackErrorStatesFactory(
    IOuting? primaryOuting,
    IOuting? datumOuting,
    AnalysisTrackErrorStates analysisTrackStates
);
