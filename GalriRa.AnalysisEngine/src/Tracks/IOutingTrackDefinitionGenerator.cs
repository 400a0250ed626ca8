/*
 * Tries to generate a track definition from an outing's data within a time range. It returns a
 * success flag with the definition.
 */
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.Geo.Tracks;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Tracks;

public interface IOutingTrackDefinitionGenerator
{
    Task<(bool isSuccess, ITrackDefinition definition)> TryGenerateAsync(
        IOutingDataProvider outingDataProvider,
        ITimeRange timeRange,
        CancellationToken cancellationToken = default);
}
