/*
 * Creates an analysis data provider; the time-region mode defaults to Datum.
 */
using GalriRa.AnalysisEngine.Providers;

namespace GalriRa.AnalysisEngine;

public delegate IAnalysisDataProvider AnalysisDataProviderFactory(AnalysisTimeRegionCalculationMode analysisTimeRegionCalculationMode = AnalysisTimeRegionCalculationMode.Datum);
