using GalriRa.AnalysisEngine.Providers.Channels;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.Geo.Geodetics;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.TimeRegions;

/// <summary>
/// Creates a calculator that finds sectors from GPS positions on a known track.
/// </summary>
public delegate ITrackSecondaryTimeRegionCalculator TrackSecondaryTimeRegionCalculatorFactory(
    IOutingDataProvider outingDataProvider,
    IGpsVectorChannelDataProvider gpsVectorChannelDataProvider);

/// <summary>
/// Calculates track segments from the GPS crossings of a track's segment lines.
/// </summary>
public interface ITrackSecondaryTimeRegionCalculator : ISecondaryTimeRegionCalculator
{
}
