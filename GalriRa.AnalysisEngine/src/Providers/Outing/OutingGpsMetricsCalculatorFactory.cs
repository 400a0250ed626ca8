/*
 * Creates a GPS metrics calculator bound to one outing data provider.
 */
namespace GalriRa.AnalysisEngine.Providers.Outing;

public delegate IOutingGpsMetricsCalculator OutingGpsMetricsCalculatorFactory(
    IOutingDataProvider outingDataProvider);
