using System.Collections.Generic;
using Qualefen;
using Qualefen.Attributes;
using Qualefen.IO;


namespace GalriRa.DataAccess.Mp4.Boxes.Readers;

public class MediaHeaderBoxReader : FullBoxReader<MediaHeaderBox>, IMediaHeaderBoxReader
{
    public MediaHeaderBoxReader(IFullBoxComponentsReader fullBoxComponentsReader) : base(fullBoxComponentsReader)
    {
    }

    protected override MediaHeaderBox Read([ValidatedNotNull] IStreamReader streamReader, byte version, [ValidatedNotNull] IReadOnlyList<byte> flags)
    {
        // All four are widened to ulong so both versions share one constructor; timescale stays
        // 32-bit in both versions.
        ulong creationTime, modificationTime, timescale, duration;

        /*              for (version=1) unsigned int(64)    creation_time;
                        for (version=0) unsigned int(32)    creation_time;              */
        if (version == 1)
        {
            // Version 1 body here is 8+8+4+8 = 28 bytes; any other version reads 4+4+4+4 = 16
            // bytes.
            creationTime = streamReader.ReadUnsignedLong();

            /*                      for (version=1) unsigned int(64)    modification_time;         */
            modificationTime = streamReader.ReadUnsignedLong();

            /*                      unsigned int(32)    timescale;                                  */
            timescale = streamReader.ReadUnsignedInt();

            /*                      for (version=1) unsigned int(64)    duration;
                                    for (version=0) unsigned int(32)    duration;                   */
            duration = streamReader.ReadUnsignedLong();
        }
        else
        {
            creationTime = streamReader.ReadUnsignedInt();

            /*                      for (version=0) unsigned int(32)    modification_time;         */
            modificationTime = streamReader.ReadUnsignedInt();

            timescale = streamReader.ReadUnsignedInt();

            // The pad bit, language and pre_defined that follow are not read, so the stream stops
            // after duration and the language is passed as 0.
            duration = streamReader.ReadUnsignedInt();
        }

        /*              bit(1)      pad;                                            */
        /*              unsigned int(5)     language[3];                            */
        /*              unsigned int(16)    pre_defined = 0;                        */

        return new MediaHeaderBox(flags, version, creationTime, duration, modificationTime, timescale, 0);
    }
}
