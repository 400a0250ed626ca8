/*
 * Turns a raw key's bytes into text with one shared Latin-1 encoding, storing the text with its
 * namespace number.
 */
using System;
using System.Text;

namespace GalriRa.DataAccess.Mp4.Boxes
{

public class QuickTimeMetadataKey : IQuickTimeMetadataKey
{
    public static readonly Encoding Latin1Encoding =
        Encoding.GetEncoding("ISO-8859-1",
            EncoderFallback.ExceptionFallback,
            DecoderFallback.ExceptionFallback);

    public QuickTimeMetadataKey(uint keyNamespace, byte[] keyValue)
    {
        if (keyValue == null) throw new ArgumentNullException(nameof(keyValue));
        this.KeyNamespace = keyNamespace;
        // Latin-1 maps each byte to one character, so a 4-byte value yields a 4-character string.
        this.Value = Latin1Encoding.GetString(keyValue);
    }

    public uint KeyNamespace { get; }
    public string Value { get; }
}
}
