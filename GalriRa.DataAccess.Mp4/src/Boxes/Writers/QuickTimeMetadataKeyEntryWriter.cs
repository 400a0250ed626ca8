/*
 * Writes one key entry. It writes a 32-bit entry size, then the namespace code, then the key as
 * raw Latin-1 bytes with no terminator. The namespace code is converted from "mdta" once, at
 * construction.
 */
using System;
using Qualefen.Extensions;
using Qualefen.IO;

namespace GalriRa.DataAccess.Mp4.Boxes.Writers;

public class QuickTimeMetadataKeyEntryWriter
    : IQuickTimeMetadataKeyEntryWriter
{
    private readonly uint m_rawMetadataNamespace;
    /// <summary>
    /// Covers the size field and the namespace field, 4 bytes each.
    /// </summary>
    private const int s_fixedKeySize = 8;

    public QuickTimeMetadataKeyEntryWriter(IFourCCInterpreter fourCCInterpreter)
    {
        if (fourCCInterpreter is null) throw new ArgumentNullException(nameof(fourCCInterpreter));

        m_rawMetadataNamespace = fourCCInterpreter.ConvertToUInt("mdta");
    }

    public void Write(string key, IStreamWriter streamWriter)
    {
        if (streamWriter is null) throw new ArgumentNullException(nameof(streamWriter));
        key.ThrowIfNullOrWhiteSpace(nameof(key));

        var keysArray = QuickTimeMetadataKey.Latin1Encoding.GetBytes(key);

        // For example, "title" encodes to 5 bytes, so the size written is 8 + 5 = 13.
        var keySize = s_fixedKeySize + keysArray.Length;

        streamWriter.WriteUnsignedInt((uint)keySize);
        streamWriter.WriteUnsignedInt(m_rawMetadataNamespace);
        streamWriter.WriteRawBytes(keysArray);
    }
}
