using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.AnalysisEngine.Providers.Outing.Datum;
using GalriRa.AnalysisEngine.Providers.Outing.Properties;
using Qualefen.Logging;
using Qualefen.Data;
using GalriRa.Geo.Tracks;

namespace GalriRa.AnalysisEngine.TimeRegions;

/// <summary>
/// Creates the fallback region calculator used when no track-specific calculator applies.
/// </summary>
public delegate IDefaultTimeRegionCalculator DefaultTimeRegionCalculatorFactory(
    IOutingDataProvider outingDataProvider);

/// <summary>
/// Calculates a single time region that spans the whole outing.
/// </summary>
public interface IDefaultTimeRegionCalculator : ITimeRegionCalculator
{
}
