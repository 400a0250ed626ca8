/*
 * Declares an asynchronous lookup of the track definition for an outing's data within a time
 * range.
 */
namespace GalriRa.AnalysisEngine.Tracks;

using System.Threading;
using System.Threading.Tasks;

using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.Geo.Tracks;
using Qualefen.Data;

public interface IOutingTrackRepository
{
    /// <summary>
    /// The nullable result allows for no track definition being returned.
    /// </summary>
    Task<ITrackDefinition?> GetForAsync(IOutingDataProvider outingDataProvider, ITimeRange timeRange, CancellationToken cancellationToken = default);
}
