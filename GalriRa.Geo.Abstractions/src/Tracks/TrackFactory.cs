/*
 * Delegate that creates a track from a name, definition, user id and sources; flags default to
 * NewUser and description to null.
 */
using GalriRa.Tags.Schema;
using System.Collections.Generic;

namespace GalriRa.Geo.Tracks
{
    public delegate ITrack TrackFactory(
        string name,
        ITrackDefinition trackDefinition,
        System.Guid userId,
        IReadOnlyList<TrackSource> trackSources,
        TrackFlags trackFlags = TrackFlags.NewUser,
        string description = null);
}
