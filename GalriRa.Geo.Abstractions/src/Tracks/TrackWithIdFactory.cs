/*
 * Delegate that creates a track with a given id from a definition, user id and sources; flags
 * default to NewUser, and name and description default to null.
 */
using GalriRa.Tags.Schema;
using System.Collections.Generic;

namespace GalriRa.Geo.Tracks
{
    public delegate ITrack TrackWithIdFactory(
        System.Guid trackId,
        ITrackDefinition trackDefinition,
        System.Guid userId,
        IReadOnlyList<TrackSource> trackSources,
        TrackFlags trackFlags = TrackFlags.NewUser,
        string name = null,
        string description = null);
}
