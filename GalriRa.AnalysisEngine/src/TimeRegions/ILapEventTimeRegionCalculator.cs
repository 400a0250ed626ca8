/*
 * A primary time region calculator for laps from lap events, created per outing data provider. It
 * adds no members beyond the base calculator's CalculateAsync and WillApplyTrackDefinition.
 */
using GalriRa.AnalysisEngine.Extensions;
using GalriRa.AnalysisEngine.Providers.Channels;
using GalriRa.AnalysisEngine.Providers.Channels.Blocks.Math;
using GalriRa.AnalysisEngine.Providers.Events;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.Geo.Geodetics;
using GalriRa.Geo.Tracks;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.TimeRegions;

public delegate ILapEventTimeRegionCalculator LapEventTimeRegionCalculatorFactory(
    IOutingDataProvider outingDataProvider);

/// <summary>
/// Calculates laps from the outing's lap events.
/// </summary>
public interface ILapEventTimeRegionCalculator : ITimeRegionCalculator
{
}
