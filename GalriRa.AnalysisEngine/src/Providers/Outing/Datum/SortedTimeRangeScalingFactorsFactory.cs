/*
 * Creates sorted time range scaling factors for a tag and outing. The default factor is 1.0 unless
 * one is passed.
 */
namespace GalriRa.AnalysisEngine.Providers.Outing.Datum;

public delegate ISortedTimeRangeScalingFactors SortedTimeRangeScalingFactorsFactory(
    string tag,
    IOutingDataProvider outingDataProvider,
    double defaultScalingFactor = 1.0);
