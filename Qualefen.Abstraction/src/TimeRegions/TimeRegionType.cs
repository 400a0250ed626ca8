/*
 * Region kinds; members take values from zero in declaration order, so reordering them changes
 * those values.
 */
namespace Qualefen.TimeRegions
{
    public enum TimeRegionType
    {
        Lap,
        OffTrack,
        CornerLeft,
        CornerRight,
        Straight,
        Value,
        None,
        OutLap,
        Outing,
        Normal,
        User,
        Reference,
    }
}
