using GalriRa.Apps.Operations;
using GalriRa.DataAccess.Documents;
using GalriRa.Geo.Persistence.InternalDocuments;
using GalriRa.Geo.Tracks;
using Qualefen.Data;

using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Track = GalriRa.Geo.Persistence.InternalDocuments.Track;
using TrackSource = GalriRa.Geo.Tracks.TrackSource;

namespace GalriRa.Apps.Services
{
    /// <summary>
    /// Provides access to track collection and operations
    /// </summary>
    public interface ITracksService : IDocumentsService<ITrack, Track, IDeleteTrackOperation>
    {
        /// <summary>
        /// Attempt to generate a new track and set useful properties
        /// Note that the generated track will be persisted
        /// </summary>
        /// <param name="name"></param>
        /// <param name="outingDataProvider"></param>
        /// <param name="timeRange"></param>
        /// <param name="trackSources"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<(bool success, ITrack track)> TryGenerateAndPersistTrackAsync(string name, AnalysisEngine.Providers.Outing.IOutingDataProvider outingDataProvider, ITimeRange timeRange, IReadOnlyList<TrackSource> trackSources, CancellationToken cancellationToken = default);

        /// <summary>
        /// Attempt to get an existing track applicable to the given <paramref name="outing"/>
        /// </summary>
        /// <param name="outing"></param>
        /// <returns></returns>
        (bool success, ITrack track) TryGetTrackFor(IOuting outing);

        /// <summary>
        /// Duplicate <paramref name="track"/> optionally persisting the result
        /// </summary>
        /// <remarks>If not persisted, a track without a <see cref="IDocument.Id"/> will be returned</remarks>
        /// <param name="track"></param>
        /// <param name="persist"></param>
        /// <returns></returns>
        ITrack Duplicate(ITrack track, bool persist);
    }
}
