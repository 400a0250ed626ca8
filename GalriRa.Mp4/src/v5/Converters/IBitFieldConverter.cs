/*
 * Maps a telemetry bit field to the document-model bit field under a given channel tag.
 */
using GalriRa.Mp4.v5.Telemetry;

namespace GalriRa.Mp4.v5.Converters;

public interface IBitFieldConverter
{
    DataAccess.Documents.IBitField Convert(
        string bitFieldChannelTag,
        Telemetry.IBitField bitField
    );
}
