using System;

namespace GalriRa.Apps.Services
{
    /// <summary>
    /// Permission Type
    /// </summary>
    public enum PermissionType
    {
        /// <summary>
        /// With no explicit values, Camera is 0, Video is 1 and FineLocation is 2.
        /// </summary>
        Camera,
        Video,
        FineLocation,
        /// <summary>
        /// Location is an alias of FineLocation, so both members equal 2 and compare as the same
        /// value.
        /// </summary>
        [Obsolete("Use FineLocation (or CoarseLocation) instead")]
        Location = FineLocation,
        /// <summary>
        /// CoarseLocation follows the alias and gets 3, FineLocation plus one.
        /// </summary>
        CoarseLocation
    }
}
