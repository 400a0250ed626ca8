/*
 * Builds, asynchronously, the primary time region calculator for an outing. Here the track
 * definition is required.
 */
using System.Threading;
using System.Threading.Tasks;
using Qualefen.Data;
using Qualefen.TimeRegions;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.Geo.Tracks;

namespace GalriRa.AnalysisEngine.TimeRegions;

public interface IPrimaryTimeRegionCalculatorFactory
{
    Task<ITimeRegionCalculator> CreateAsync(
        IOutingDataProvider outingDataProvider,
        ITrackDefinition trackDefinition,
        CancellationToken cancellationToken = default);
}
