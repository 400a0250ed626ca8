using GalriRa.DataAccess.Documents;
using GalriRa.DataAccess.LocalStorage.Records;
using GalriRa.DataAccess.InternalDocuments;
using GalriRa.Geo.Geodetics;
using GalriRa.Geo.Tracks;
using System;
using System.Collections.Generic;
using Outing = GalriRa.DataAccess.InternalDocuments.Outing;

namespace GalriRa.DataAccess.LocalStorage
{
    /// <summary>
    /// Outing store with track-based lookups. The out-parameter methods replace the tuple-returning
    /// overloads marked obsolete below, and callers should check the returned bool before using the
    /// out value. The overloads that take an excluded outing leave that outing out of the
    /// fastest-lap search. This lets a caller compare an outing's own lap against the previous
    /// best. The TimedOuting overloads return the outing itself, while the TimedOutingId overloads
    /// return only its ID, which avoids loading the document. The track and track-ID variants
    /// answer the same question from either a track object or its key.
    /// </summary>
    public interface ILocalOutingRepository : ILocalRepository<IOuting, Outing>
    {
        /// <summary>
        /// Attempts to obtain the outings which took place on the provided <see cref="ITrack"/>.
        /// </summary>
        /// <param name="track">The track to obtain the outings for.</param>
        /// <param name="outings">An <see cref="IEnumerable{T}"/> of <see cref="IOuting"/> 
        /// associated with the provided <paramref name="track"/>.</param>
        /// <returns>True if the outings were obtained, otherwise false.</returns>
        bool TryGetForTrack(ITrack track, out IEnumerable<IOuting> outings);

        /// <summary>
        /// Attempts to obtain the outings which took place on the provided ID of the <see cref="ITrack"/>.
        /// </summary>
        /// <param name="trackId">The ID of the track to obtain the outings for.</param>
        /// <param name="outings">An <see cref="IEnumerable{T}"/> of <see cref="IOuting"/>
        /// associated with the provided <paramref name="trackId"/>.</param>
        /// <returns>True if the outings were obtained, otherwise false.</returns>
        bool TryGetForTrackId(Guid trackId, out IEnumerable<IOuting> outings);

        /// <summary>
        /// Attempts to obtain the fastest lap record on the provided <paramref name="track"/>.
        /// </summary>
        /// <param name="track">The track to obtain the fastest lap for.</param>
        /// <param name="timedOuting">The details of the outing containing the track and fastest lap time.</param>
        bool TryGetFastestLapForTrack(ITrack track, out TimedOuting timedOuting);

        /// <summary>
        /// Attempts to obtain the fastest lap record on the provided <paramref name="track"/>.
        /// </summary>
        /// <param name="track">The track to obtain the fastest lap for.</param>
        /// <param name="timedOutingId">The details of the outing containing the track and fastest lap time.</param>
        bool TryGetFastestLapForTrack(ITrack track, out TimedOutingId timedOutingId);

        /// <summary>
        /// Attempts to obtain the fastest lap record on the provided ID of the <paramref name="track"/>.
        /// </summary>
        /// <param name="trackId">The track to obtain the fastest lap for.</param>
        /// <param name="timedOuting">The details of the outing containing the track and fastest lap time.</param>
        bool TryGetFastestLapForTrackId(Guid trackId, out TimedOuting timedOuting);

        /// <summary>
        /// Attempts to obtain the fastest lap record on the provided ID of the <paramref name="track"/>.
        /// </summary>
        /// <param name="trackId">The track to obtain the fastest lap for.</param>
        /// <param name="timedOutingId">The details of the outing containing the track and fastest lap time.</param>
        bool TryGetFastestLapForTrackId(Guid trackId, out TimedOutingId timedOutingId);

        /// <summary>
        /// Attempts to obtain the latest outing for the provided track.
        /// </summary>
        /// <param name="track">The track to obtain the outing for.</param>
        /// <param name="outing">The outing occuring on the track.</param>
        bool TryGetLatestOutingForTrack(ITrack track, out IOuting outing);

        /// <summary>
        /// Attempts to obtain the latest outing for the provided track ID.
        /// </summary>
        /// <param name="trackId">The track to obtain the outing for.</param>
        /// <param name="outing">The outing occuring on the track.</param>
        bool TryGetLatestOutingForTrackId(Guid trackId, out IOuting outing);

        /// <summary>
        /// Attempts to obtain the latest outing for the provided outing type tag.
        /// </summary>
        /// <param name="outingTypeTag">The outing type tag to obtain an outing for.</param>
        /// <param name="outing">The outing occurring for the provided track type.</param>
        bool TryGetLatestOuting(OutingTypeTag outingTypeTag, out IOuting outing);

        /// <summary>
        /// Attempts to obtain the fastest lap record on the provided <paramref name="track"/>.
        /// </summary>
        /// <param name="track">The track to obtain the fastest lap for.</param>
        /// <param name="timedOuting">The details of the outing containing the track and fastest lap time.</param>
        /// <param name="excludeOuting">The outing containing the provided lap time, containing the fastest lap. </param>
        bool TryGetFastestLapForTrack(ITrack track, IOuting excludeOuting, out TimedOuting timedOuting);

        /// <summary>
        /// Attempts to obtain the fastest lap record on the provided <paramref name="track"/>.
        /// </summary>
        /// <param name="track">The track to obtain the fastest lap for.</param>
        /// <param name="timedOutingId">The details of the outing containing the track and fastest lap time.</param>
        /// <param name="excludeOuting">The outing containing the provided lap time, containing the fastest lap. </param>
        bool TryGetFastestLapForTrack(ITrack track, IOuting excludeOuting, out TimedOutingId timedOutingId);

        /// <summary>
        /// Attempts to obtain the fastest lap record on the provided ID of the <paramref name="track"/>.
        /// </summary>
        /// <param name="trackId">The track to obtain the fastest lap for.</param>
        /// <param name="timedOuting">The details of the outing containing the track and fastest lap time.</param>
        /// <param name="excludeOuting">The outing containing the lap time for the fastest time to exclude in the results</param>
        bool TryGetFastestLapForTrackId(Guid trackId, IOuting excludeOuting, out TimedOuting timedOuting);

        /// <summary>
        /// Attempts to obtain the fastest lap record on the provided ID of the <paramref name="track"/>.
        /// </summary>
        /// <param name="trackId">The track to obtain the fastest lap for.</param>
        /// <param name="timedOutingId">The details of the outing containing the track and fastest lap time.</param>
        /// <param name="excludeOuting">The outing containing the provided lap time, containing the fastest lap. </param>
        bool TryGetFastestLapForTrackId(Guid trackId, IOuting excludeOuting, out TimedOutingId timedOutingId);

        /// <summary>
        /// Attempts to obtain the outings which took place on the provided <see cref="ITrack"/>.
        /// </summary>
        /// <param name="track">The track to obtain the outings for.</param>
        [Obsolete("Use TryGetForTrack(ITrack, out IEnumerable<IOuting>) instead")]
        (bool exists, IEnumerable<IOuting>? outings) TryGetForTrack(ITrack track);

        /// <summary>
        /// Attempts to obtain the outings which took place on the provided ID of the <see cref="ITrack"/>.
        /// </summary>
        /// <param name="trackId">The ID of the track to obtain the outings for.</param>
        [Obsolete("Use TryGetForTrackId(Guid, out IEnumerable<IOuting>) instead")]
        (bool exists, IEnumerable<IOuting>? outings) TryGetForTrackId(Guid trackId);

        /// <summary>
        /// Attempts to obtain the fastest lap record on the provided <paramref name="track"/>.
        /// </summary>
        /// <param name="track">The track to obtain the fastest lap for.</param>
        [Obsolete("Use TryGetFastestLapForTrack(ITrack, out TimedOutingId) instead")]
        (bool exists, double lapTime, Guid outingId) TryGetFastestLapForTrack(ITrack track);

        /// <summary>
        /// Attempts to obtain the fastest lap record on the provided ID of the track.
        /// </summary>
        /// <param name="trackId">The track to obtain the fastest lap for.</param>
        [Obsolete("Use TryGetFastestLapForTrackId(Guid, out TimedOutingId)")]
        (bool exists, double lapTime, Guid outingId) TryGetFastestLapForTrackId(Guid trackId);

        /// <summary>
        /// Attempts to obtain the latest outing for the provided track.
        /// </summary>
        /// <param name="track">The track to obtain the outing for.</param>
        [Obsolete("Use TryGetLatestOutingForTrack(ITrack, out IOuting) instead")]
        (bool exists, IOuting? outing) TryGetLatestOutingForTrack(ITrack track);

        /// <summary>
        /// Attempts to obtain the latest outing for the provided track ID.
        /// </summary>
        /// <param name="trackId">The track to obtain the outing for.</param>
        [Obsolete("Use TryGetLatestOutingForTrackId(Guid, out IOuting) instead")]
        (bool exists, IOuting? outing) TryGetLatestOutingForTrackId(Guid trackId);
    }
}
