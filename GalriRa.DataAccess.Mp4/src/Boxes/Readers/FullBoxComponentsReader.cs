/*
 * Reads the four bytes that open a full box, one version byte then three flag bytes in file order,
 * leaving the stream just after them for the box-specific fields.
 */
using System;
using System.Collections.Generic;
using Qualefen.IO;


namespace GalriRa.DataAccess.Mp4.Boxes.Readers;

public class FullBoxComponentsReader : IFullBoxComponentsReader
{
    public (byte version, IReadOnlyList<byte> flags) Read(IStreamReader streamReader)
    {
        if (streamReader == null)
        {
            throw new ArgumentNullException(nameof(streamReader));
        }

        var version = streamReader.ReadByte();

        var rawFlags = new byte[3];
        streamReader.ReadRawBytes(rawFlags);
        IReadOnlyList<byte> flags = new List<byte>(rawFlags);

        return (version, flags);
    }
}
