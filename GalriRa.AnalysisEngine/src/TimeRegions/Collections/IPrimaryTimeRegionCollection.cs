/*
 * Holds an outing's primary time regions: the observable active set and the outing's own
 * collection. InitializeAsync takes a track definition. UpdateAsync takes a track and an optional
 * previous range, and returns whether the track was applied along with a time range.
 */
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.DataAccess.Documents;
using GalriRa.Geo.Tracks;
using Qualefen.Logging;
using Qualefen.Data;
using Qualefen.TimeRegions;
using ITimeRegion = Qualefen.TimeRegions.ITimeRegion;

namespace GalriRa.AnalysisEngine.TimeRegions.Collections;

public interface IPrimaryTimeRegionCollection
{
    IReadOnlyNotifiableValue<ITimeRegionCollection> ActiveTimeRegions { get; }

    ITimeRegionCollection OutingTimeRegions { get; }

    Task InitializeAsync(ITrackDefinition trackDefinition, CancellationToken cancellationToken = default);

    Task<(bool didApply, ITimeRange timeRange)> UpdateAsync(
        ITrackDefinition trackDefinition,
        ITimeRange previousRange = null,
        CancellationToken cancellationToken = default);
}
