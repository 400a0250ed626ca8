/*
 * The factory and contract of a secondary time region calculator for corner regions based on
 * corner radius. It is created per outing data provider and adds no members to the base
 * calculator.
 */
using GalriRa.AnalysisEngine.Extensions;
using GalriRa.AnalysisEngine.Providers.Channels;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.AnalysisEngine.Providers.Statistics;
using GalriRa.Geo.Geodetics;
using Qualefen.Data;
using Qualefen.TimeRegions;
using GalriRa.Geo.Tracks;

namespace GalriRa.AnalysisEngine.TimeRegions;

public delegate ICornerRadiusSecondaryTimeRegionCalculator CornerRadiusSecondaryTimeRegionCalculatorFactory(
    IOutingDataProvider outingDataProvider);

/// <summary>
/// Calculates corner regions from the corner radius.
/// </summary>
public interface ICornerRadiusSecondaryTimeRegionCalculator : ISecondaryTimeRegionCalculator
{
}
