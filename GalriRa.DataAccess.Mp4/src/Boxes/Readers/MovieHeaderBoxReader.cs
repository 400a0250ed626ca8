using System.Collections.Generic;
using System.IO;
using Qualefen;
using Qualefen.Attributes;
using Qualefen.IO;


namespace GalriRa.DataAccess.Mp4.Boxes.Readers;

public class MovieHeaderBoxReader : FullBoxReader<MovieHeaderBox>, IMovieHeaderBoxReader
{
    /// <summary>
    /// The 16-bit reserved plus two 32-bit reserved words: 2 + 4 + 4 = 10 bytes.
    /// </summary>
    private const long s_reservedSpace = 10;
    /// <summary>
    /// Six 32-bit pre_defined words: 6 × 4 = 24 bytes.
    /// </summary>
    private const long s_preDefinedSpace = 24;

    public MovieHeaderBoxReader(IFullBoxComponentsReader fullBoxComponentsReader) : base(fullBoxComponentsReader)
    {
    }

    /// <summary>
    /// After version and flags this reads 96 bytes for version 0 (16+4+2+10+36+24+4) and 108 for
    /// version 1 (28 instead of 16).
    /// </summary>
    protected override MovieHeaderBox Read([ValidatedNotNull] IStreamReader streamReader, byte version, [ValidatedNotNull] IReadOnlyList<byte> flags)
    {
        // Widened to ulong so the 32-bit and 64-bit layouts share one constructor.
        ulong creationTime, modificationTime, timescale, duration;

        /*              for (version=1) unsigned int(64)    creation_time;
                        for (version=0) unsigned int(32)    creation_time;              */
        if (version == 1)
        {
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

            duration = streamReader.ReadUnsignedInt();
        }

        /*              template int(32)    rate = 0x00010000;                  */
        var byte1 = streamReader.ReadUnsignedShort(); /* equal to one */
        var byte2 = streamReader.ReadUnsignedShort();
        // The rate's integer and fraction halves are read separately; the default 0x00010000 gives
        // 1 + 0/0xFFFF = 1.0.
        var rate = byte1 + (double) byte2 / 0xFFFF;

        /*              template int(16)    volume = { if track_is_audio 0x0100 else 0};    */
        /*              const bit(16)       reserved = 0;                                   */
        /*              const unsigned int(32)      reserved = 0;                           */
        /*              const unsigned int(32)      reserved = 0;                           */
        var byte3 = streamReader.ReadByte();
        var byte4 = streamReader.ReadByte();
        // Volume's integer and fraction bytes combine the same way; 0x0100 gives 1.0 and 0 gives
        // 0.0.
        var volume = byte3 + (double) byte4 / 0xFF;

        // Skipping these 10 bytes puts the stream at the start of the matrix.
        streamReader.Seek(s_reservedSpace, SeekOrigin.Current);

        /*              template int(32)    matrix[9] =
                        {   0x00010000,0,0,0,0x00010000,0,0,0,0x40000000 };         */
        var matrix = new int[9];
        // The nine matrix values are kept as raw signed integers without fixed-point conversion;
        // they take 36 bytes.
        for (var index = 0; index < matrix.Length; index++)
        {
            matrix[index] = streamReader.ReadInt();
        }

        /*              bit(32)     pre_defined[6] = 0;                     */
        streamReader.Seek(s_preDefinedSpace, SeekOrigin.Current);

        /*              unsigned int(32)    next_track_ID;                  */
        var nextTrackId = streamReader.ReadUnsignedInt();

        return new MovieHeaderBox(flags, version, creationTime, modificationTime, timescale, duration, rate, volume, matrix,
            nextTrackId);
    }
}
