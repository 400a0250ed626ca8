/*
 * Lists the reasons the primary time region calculation can fail.
 */
namespace GalriRa.Apps.TimeRegions
{
    public enum PrimaryTimeRegionCalculationFailure
    {
        /// <summary>
        /// Unknown is 0, so it is the default value of this enum.
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// TrackNotFound is 1, and FailedToApplyTrack is 2.
        /// </summary>
        TrackNotFound,
        FailedToApplyTrack
    }
}
