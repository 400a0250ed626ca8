using GalriRa.Geo.Persistence.InternalDocuments;
using GalriRa.Persistence.InternalDocuments;

namespace GalriRa.DataAccess.InternalDocuments;

/// <summary>
/// Stored (LiteDB and export JSON) form of an outing; times and spans are kept as ticks, ids and
/// tags as strings. Filled by OutingTranslator.
/// </summary>
public class Outing : DocumentBase
{
    public string Name { get; set; }

    public string Description { get; set; }

    public long CreatedTime { get; set; }

    public long LocalCreatedTime { get; set; }

    public long Duration { get; set; }

    public long Epoch { get; set; }

    public long UtcDifference { get; set; }

    public string TimeZoneName { get; set; }

    /// <summary>
    /// Legacy source value, copied as it stands by the version migration; the tag replaces it.
    /// </summary>
    public int Source { get; set; }

    public string SourceTag { get; set; }

    public OutingFlags Flags { get; set; }

    /// <summary>
    /// Legacy integer track type, read only when no TypeTag is stored.
    /// </summary>
    public int TrackType { get; set; }

    public string TypeTag { get; set; }

    public string TrackId { get; set; }

    public bool IsFavourite { get; set; }

    public VersionInfo SourceInfo { get; set; }

    public VersionInfo ApplicationInfo { get; set; }

    public VersionInfo FileFormatInfo { get; set; }

    public GpsPoint MinimumPoint { get; set; }

    public GpsPoint MaximumPoint { get; set; }

    public GpsPoint CenterPoint { get; set; }

    public List<OutingProperty> OutingProperties { get; set; } = new();

    public List<EventGroup> EventGroups { get; set; } = new();

    public List<ActiveOverlayGroup> ActiveOverlayGroups { get; set; } = new();

    public List<Channel> Channels { get; set; } = new();

    public List<BitFieldChannel> BitFieldChannels { get; set; } = new();

    public List<VideoImage> VideoImages { get; set; } = new();
}
