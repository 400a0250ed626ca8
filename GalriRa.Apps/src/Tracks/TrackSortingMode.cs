namespace GalriRa.Apps.Tracks
{
    /// <summary>
    /// Defines the sorting mode for a track feed being displayed for the user
    /// </summary>
    public enum TrackSortingMode
    {
        /// <summary>
        /// Zero is Alphabetical, the default for an unset value.
        /// </summary>
        Alphabetical = 0,
        ReverseAlphabetical,
        ProximityToCurrentOuting,
        /// <summary>
        /// Sorts by distance from a location rather than from the current outing.
        /// </summary>
        ProximityToLocation
    }
}
