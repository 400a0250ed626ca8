using GalriRa.AnalysisEngine.Providers.Channels;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.Geo.Geodetics;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.TimeRegions;

/// <summary>
/// Creates a circuit calculator that splits the outing into laps from GPS crossings of a closed
/// track.
/// </summary>
public delegate ICircuitTrackTimeRegionCalculator CircuitTrackTimeRegionCalculatorFactory(
    IOutingDataProvider outingDataProvider,
    IGpsVectorChannelDataProvider gpsVectorChannelDataProvider);

/// <summary>
/// Calculates laps from the GPS crossings of a circuit's start/finish line.
/// </summary>
public interface ICircuitTrackTimeRegionCalculator : ITimeRegionCalculator
{
}
