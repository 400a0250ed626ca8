/*
 * Maps a telemetry bit-field entry to the document-model entry under a given bit-field tag.
 */
using GalriRa.Mp4.v5.Telemetry;

namespace GalriRa.Mp4.v5.Converters;

public interface IBitFieldEntryConverter
{
    DataAccess.Documents.IBitFieldEntry Convert(
        string bitFieldTag,
        IBitFieldEntry bitFieldEntry
    );
}
