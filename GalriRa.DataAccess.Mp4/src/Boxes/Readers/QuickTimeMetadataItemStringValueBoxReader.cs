using System;
using System.IO;
using GalriRa.DataAccess.Extensions;
using GalriRa.DataAccess.Mp4.Boxes.Metadata;
using Qualefen.Extensions;
using Qualefen.IO;


namespace GalriRa.DataAccess.Mp4.Boxes.Readers;

public class QuickTimeMetadataItemStringValueBoxReader : IQuickTimeMetadataItemStringValueBoxReader
{
    private const int s_typeSetStartBitIndex = 24;
    private const uint s_wellKnownTypeSet = 0;
    private const uint s_utf8WellKnownTypeCode = 1;

    /// <summary>
    /// Seeks absolutely to the content start; no version or flags are read, so the type field comes
    /// first.
    /// </summary>
    public string Read(BoxMetadata metadataValueBoxMetadata, IStreamReader streamReader)
    {
        if (metadataValueBoxMetadata == null)
        {
            throw new ArgumentNullException(nameof(metadataValueBoxMetadata));
        }

        if (streamReader == null)
        {
            throw new ArgumentNullException(nameof(streamReader));
        }

        streamReader.Seek(metadataValueBoxMetadata.ContentOffset, SeekOrigin.Begin);

        /*              unsigned int(8) type_set_identifier[3];         */
        /*              unsigned int(8) type_code[1];                   */
        var typeInformation = streamReader.ReadUnsignedInt();
        // The top byte is the type set and the low 24 bits the type code; 0x00000001 gives set 0,
        // code 1, the only combination read as UTF-8.
        var typeSet = typeInformation >> s_typeSetStartBitIndex;

        //              It is used to differentiate between the set of well-known types and application private type sets
        var utf8WellKnownTypeSet = typeSet == s_wellKnownTypeSet && (typeInformation & (uint)0xFFFFFF) == s_utf8WellKnownTypeCode;

        //              the well-known type code is the lower 3 bytes of the type_information (the 4th byte is the typeSet)

        //              unsigned int(32)    locale;                         
        streamReader.Seek(4, SeekOrigin.Current);

        // Stays null for every other type, though the stream still moves to the box end.
        string? valueText = null;
        if (utf8WellKnownTypeSet)
        {
            //              it is UTF-8 string
            //              We ignore the locale, we assume that in our scenario we will always have UTF-8
            var contentSize = metadataValueBoxMetadata.ContentSize;
            // The 8 bytes are the type and locale fields; below 8 the unsigned subtraction would
            // wrap, and the length must fit an int. Content 0x14 gives a 12-byte string.
            if (contentSize < 8 || contentSize - 8 > int.MaxValue)
            {
                throw new InvalidDataException($"Metadata value box content size {contentSize} is invalid.");
            }

            var valueSize = (int) (contentSize - 8);
            valueText = streamReader.ReadUtf8String(valueSize);
        }

        // Always ends at the box end, so the next read starts at the following box whatever the
        // value type was.
        streamReader.Seek((long) metadataValueBoxMetadata.End, SeekOrigin.Begin);

        return valueText;
    }
}
