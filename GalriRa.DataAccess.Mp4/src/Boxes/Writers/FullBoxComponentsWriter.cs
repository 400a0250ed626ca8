/*
 * Writes the four bytes shared by every full box header, one version byte followed by three flag
 * bytes. It checks the arguments before any write, so a bad flag collection leaves the stream
 * untouched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Qualefen.IO;

using ThrowHelper = Qualefen.Extensions.ThrowHelper;

namespace GalriRa.DataAccess.Mp4.Boxes.Writers;

public class FullBoxComponentsWriter : IFullBoxComponentsWriter
{
    /// <summary>
    /// Three zero bytes used when no flags are given; they are only read here, never changed.
    /// </summary>
    private static readonly byte[] s_defaultFlags = new byte[3];

    public void Write(IStreamWriter streamWriter, byte version = 0, IReadOnlyCollection<byte>? flags = null)
    {
        ThrowHelper.ThrowIfNull(streamWriter, nameof(streamWriter));

        byte[] flagValue;

        if (flags is null)
        {
            flagValue = s_defaultFlags;
        }
        else if (flags.Count != 3)
        {
            // Any count except exactly three is rejected, so the flag field always spans three
            // bytes.
            throw new ArgumentException("Unexpected flag count. Must be 3.", nameof(flags));
        }
        else
        {
            flagValue = flags.ToArray();
        }

        streamWriter.WriteByte(version);
        streamWriter.WriteRawBytes(flagValue);
    }
}
