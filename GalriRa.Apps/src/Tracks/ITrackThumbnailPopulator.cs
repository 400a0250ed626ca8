using GalriRa.Geo.Tracks;

namespace GalriRa.Apps.Tracks
{
    /// <summary>
    /// Populate a <see cref="ITrack.Thumbnail"/> based on available <see cref="TrackSource"/> typically
    /// representative of the track location
    /// </summary>
    public interface ITrackThumbnailPopulator
    {
        /// <summary>
        /// Populates the thumbnail from the given definition; false when nothing could be
        /// populated.
        /// </summary>
        bool TryPopulate(ITrack track, ITrackDefinition trackDefinition);

        /// <summary>
        /// Populates the thumbnail from the track's own sources; false when nothing could be
        /// populated.
        /// </summary>
        bool TryPopulate(ITrack track);
    }
}
