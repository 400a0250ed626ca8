using GalriRa.AnalysisEngine.Providers.Channels;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.AnalysisEngine.Tracks;
using GalriRa.Geo.Geodetics;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.TimeRegions;

/// <summary>
/// Creates a calculator for tracks whose start and finish are at different places.
/// </summary>
public delegate IPointToPointTrackTimeRegionCalculator PointToPointTrackTimeRegionCalculatorFactory(
    IOutingDataProvider outingDataProvider,
    IGpsVectorChannelDataProvider gpsVectorChannelDataProvider);

/// <summary>
/// Calculates runs from the GPS crossings of a point-to-point track's start and finish lines.
/// </summary>
public interface IPointToPointTrackTimeRegionCalculator : ITimeRegionCalculator
{
}
