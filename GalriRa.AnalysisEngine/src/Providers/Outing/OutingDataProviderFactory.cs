/*
 * Creates the outing data provider for an outing. The analysis data provider and the track
 * definition are optional and default to null.
 */
using GalriRa.DataAccess.Documents;
using GalriRa.Geo.Tracks;

namespace GalriRa.AnalysisEngine.Providers.Outing;

public delegate IOutingDataProvider OutingDataProviderFactory(
    IOuting outing,
    IAnalysisDataProvider analysisDataProvider = null,
    ITrackDefinition trackDefinition = null);
