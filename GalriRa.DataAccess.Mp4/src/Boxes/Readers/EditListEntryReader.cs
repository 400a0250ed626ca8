using System;
using System.IO;
using Qualefen.IO;


namespace GalriRa.DataAccess.Mp4.Boxes.Readers;

public class EditListEntryReader : IEditListEntryReader
{
    public EditListEntryReader()
    {
    }

    public EditListEntry Read(IStreamReader reader, byte version)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(nameof(reader));
        }

        /*              
        ulong segmentDuration - If time_scale is the media's time scale,
        the duration of the edit segment in media time scale units;
        if segment_duration is 0, it indicates an empty edit */
        
        /*      long mediaTime - the starting time of the compressed presentation. */
        ulong segmentDuration;
        long mediaTime;
        // Version 1 uses 64-bit duration and media time, any other version 32-bit, so an entry is
        // 20 or 12 bytes including the rate fields.
        if (version == 1)
        {
            segmentDuration = reader.ReadUnsignedLong();
            mediaTime = reader.ReadLong();
        }
        else
        {
            segmentDuration = reader.ReadUnsignedInt();
            mediaTime = reader.ReadInt();
        }

        /*              short mediaRateInteger
        specifies the relative rate at which to play the media corresponding to this edit segment.
        This rate value is typically 1. If this value is 0, then the edit specifies a "dwell":
        the media at media-time is presented for the segment-duration. Otherwise this field shall contain
        the value 1. */
        var mediaRateInteger = reader.ReadShort();
        // Skips media_rate_fraction so the stream ends at the next entry; only the integer rate is
        // kept.
        reader.Seek(2, SeekOrigin.Current); //          reserved

        return new EditListEntry(segmentDuration, mediaTime, mediaRateInteger);
    }
}
