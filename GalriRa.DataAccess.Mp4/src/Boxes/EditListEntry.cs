using System.Diagnostics.CodeAnalysis;

namespace GalriRa.DataAccess.Mp4.Boxes;

/// <summary>
/// One edit: its duration in movie timescale units, the media time it starts at and its rate.
/// </summary>
[ExcludeFromCodeCoverage]
public record EditListEntry(ulong SegmentDuration, long MediaTime, short MediaRateInteger)
{
    /// <summary>
    /// A media time of -1 marks an empty edit, which only delays the presentation.
    /// </summary>
    public bool IsEmptyEdit => MediaTime == -1;
}
