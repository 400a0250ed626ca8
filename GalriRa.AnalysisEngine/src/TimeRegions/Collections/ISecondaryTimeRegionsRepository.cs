/*
 * Returns asynchronously the secondary time regions for a time range and a track definition.
 */
using System.Threading;
using System.Threading.Tasks;
using Qualefen.Data;
using Qualefen.TimeRegions;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.Geo.Tracks;

namespace GalriRa.AnalysisEngine.TimeRegions.Collections;

public interface ISecondaryTimeRegionsRepository
{
    ValueTask<ITimeRegionCollection> GetAsync(
        ITimeRange range,
        ITrackDefinition trackDefinition,
        CancellationToken cancellationToken = default);
}
