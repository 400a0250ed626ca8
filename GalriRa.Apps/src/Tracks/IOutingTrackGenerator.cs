using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.Geo.Tracks;
using Qualefen.Data;

using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.Apps.Tracks
{
    /// <summary>
    /// Inference engine offering track recommendations for a given <see cref="IOutingDataProvider"/>
    /// </summary>
    public interface IOutingTrackGenerator
    {
        /// <summary>
        /// Attempt to generate a new track given the available <paramref name="trackSources"/>
        /// </summary>
        /// <param name="name"></param>
        /// <param name="outingDataProvider"></param>
        /// <param name="timeRange"></param>
        /// <param name="trackSources"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<(bool Success, ITrack Track)> TryGenerateAsync(string name, IOutingDataProvider outingDataProvider, ITimeRange timeRange, IReadOnlyList<TrackSource> trackSources, CancellationToken cancellationToken = default);
    }
}
