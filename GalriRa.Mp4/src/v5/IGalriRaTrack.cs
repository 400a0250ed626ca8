using GalriRa.DataAccess.Mp4;
using GalriRa.DataAccess.Mp4.Boxes;
using GalriRa.Mp4.v5.Boxes;
using GalriRa.Mp4.v5.Telemetry;
using System.Collections.Generic;

namespace GalriRa.Mp4.v5;

/// <summary>
/// Exposes every box of the GalriRa track as a typed property. It mixes the standard MP4 track
/// hierarchy (track header, media, sample tables) with the format's own boxes (version info, outing
/// properties, units database, channel rates, channel properties, event groups).
/// </summary>
public interface IGalriRaTrack
{
    TrackHeaderBox TrackHeaderBox { get; }

    MediaBox MediaBox { get; }

    MediaHeaderBox MediaHeaderBox { get; }

    HandlerReferenceBox HandlerReferenceBox { get; }

    MediaInformationBox MediaInformationBox { get; }

    DataInformationBox DataInformationBox { get; }

    DataReferenceBox DataReferenceBox { get; }

    /// <summary>
    /// A data reference box can hold several URL entries, so this is a list rather than a single
    /// box.
    /// </summary>
    IReadOnlyList<DataEntryUrlBox> DataEntryUrlBoxes { get; }

    /// <summary>
    /// The sample table and sample description are typed by IGalriRaSampleEntry, so sample
    /// entries are read as the format's own entry type.
    /// </summary>
    SampleTableBox<IGalriRaSampleEntry> SampleTableBox { get; }

    SampleDescriptionBox<IGalriRaSampleEntry> SampleDescriptionBox { get; }

    /// <summary>
    /// The six format boxes below match the six BoxMetadata values returned by
    /// IGalriRaFileValidator.
    /// </summary>
    GalriRaVersionInformationBox GalriRaVersionInformationBox { get; }

    OutingPropertiesBox OutingPropertiesBox { get; }

    UnitsDatabaseBox UnitsDatabaseBox { get; }

    ChannelRatesBox ChannelRatesBox { get; }

    ChannelPropertiesBox ChannelPropertiesBox { get; }

    EventGroupsBox EventGroupsBox { get; }

    TimeToSampleBox TimeToSampleBox { get; }

    SampleToChunkBox SampleToChunkBox { get; }

    SampleSizeBox SampleSizeBox { get; }

    BaseChunkOffsetBox BaseChunkOffsetBox { get; }
}
