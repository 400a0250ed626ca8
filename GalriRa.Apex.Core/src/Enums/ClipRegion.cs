/*
 * Choices for which part of an outing a clip covers: all of it, the fastest lap or the selected
 * laps.
 */
namespace GalriRa.Apex.Core.Enums;

public enum ClipRegion
{
    EntireOuting,
    FastestLap,
    SelectedLaps
}
