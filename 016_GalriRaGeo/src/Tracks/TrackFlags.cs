namespace GalriRa.Geo.Tracks
{
    using System;

    /// <summary>
    /// Flags enum; a track can carry several of these values together.
    /// </summary>
    [Flags]
    public enum TrackFlags
    {
        None = 0,
        New = 1 << 0,
        User = 1 << 1,
        Official = 1 << 2,

        /// <summary>
        /// Default flags used by TrackFactory and TrackWithIdFactory.
        /// </summary>
        NewUser = New | User
    }
}
