using GalriRa.Geo.Persistence.InternalDocuments;
using GalriRa.Geo.Tracks;
using System;
using Track = GalriRa.Geo.Persistence.InternalDocuments.Track;

namespace GalriRa.Apps.Services.Collections
{
    /// <summary>
    /// Provides a managed (auto synchronised) and observable collection of <see cref="ITrack"/>
    /// </summary>
    public interface IManagedTrackCollection : IManagedDocumentCollection<ITrack, Track>, IManagedDocumentCollection<ITrack>
    {
        /// <summary>
        /// Attempt to get the <see cref="ITrack"/> with <see cref="ITrack.Id"/> == <paramref name="trackId"/>
        /// </summary>
        /// <param name="trackId"></param>
        /// <param name="track"></param>
        /// <returns></returns>
        bool TryGetTrack(Guid trackId, out ITrack track);
    }
}
