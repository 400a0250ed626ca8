/*
 * Creates a data span over the given outing data provider.
 */
namespace GalriRa.AnalysisEngine.Providers.Outing;

public delegate IOutingDataSpan OutingDataSpanFactory(IOutingDataProvider provider);
