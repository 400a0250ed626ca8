/*
 * Calculates secondary time regions within a given range. The track definition is optional and
 * defaults to null.
 */
using System.Threading;
using System.Threading.Tasks;
using Qualefen.Data;
using Qualefen.TimeRegions;
using GalriRa.Geo.Tracks;

namespace GalriRa.AnalysisEngine.TimeRegions;

public interface ISecondaryTimeRegionCalculator
{
    Task<ITimeRegionCollection> CalculateAsync(
        ITimeRange range,
        ITrackDefinition trackDefinition = null,
        CancellationToken cancellationToken = default);
}
