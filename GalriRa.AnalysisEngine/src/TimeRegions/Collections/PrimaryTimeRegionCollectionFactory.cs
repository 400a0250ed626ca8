/*
 * Creates the primary time region collection for one outing data provider.
 */
using GalriRa.AnalysisEngine.Providers.Outing;

namespace GalriRa.AnalysisEngine.TimeRegions.Collections;

public delegate IPrimaryTimeRegionCollection PrimaryTimeRegionCollectionFactory(
    IOutingDataProvider outingDataProvider);
