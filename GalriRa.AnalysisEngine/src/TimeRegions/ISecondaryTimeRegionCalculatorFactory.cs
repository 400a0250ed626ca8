/*
 * Builds, asynchronously, a secondary time region calculator for an outing. Unlike in the primary
 * factory, the track definition is optional and defaults to null.
 */
using System.Threading;
using System.Threading.Tasks;
using Qualefen.Data;
using Qualefen.TimeRegions;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.Geo.Tracks;

namespace GalriRa.AnalysisEngine.TimeRegions;

public interface ISecondaryTimeRegionCalculatorFactory
{
    Task<ISecondaryTimeRegionCalculator> CreateAsync(
        IOutingDataProvider outingDataProvider,
        ITrackDefinition trackDefinition = null,
        CancellationToken cancellationToken = default);
}
