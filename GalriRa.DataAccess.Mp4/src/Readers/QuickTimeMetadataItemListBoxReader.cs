using System;
using System.Collections.Generic;
using System.IO;
using GalriRa.DataAccess.Mp4.Boxes.Metadata;
using GalriRa.DataAccess.Mp4.Boxes.Readers;
using GalriRa.DataAccess.Mp4.Headers;
using Qualefen.IO;

namespace GalriRa.DataAccess.Mp4.Readers;

/// <summary>
/// Reads the UTF-8 values of an "ilst" box. Each item box is named by the 1-based index of its
/// key in the "keys" box and holds a "data" value box.
/// </summary>
public class QuickTimeMetadataItemListBoxReader : IQuickTimeMetadataItemListBoxReader
{
    private readonly IBoxHeaderReader m_boxHeaderReader;
    private readonly IQuickTimeMetadataItemStringValueBoxReader m_stringValueBoxReader;

    public QuickTimeMetadataItemListBoxReader(IBoxHeaderReader boxHeaderReader, IQuickTimeMetadataItemStringValueBoxReader stringValueBoxReader)
    {
        m_boxHeaderReader = boxHeaderReader ?? throw new ArgumentNullException(nameof(boxHeaderReader));
        m_stringValueBoxReader = stringValueBoxReader ?? throw new ArgumentNullException(nameof(stringValueBoxReader));
    }

    public IReadOnlyDictionary<uint, string> ReadStringValues(BoxMetadata metadataItemListBoxMetadata, IStreamReader streamReader)
    {
        if (metadataItemListBoxMetadata == null) throw new ArgumentNullException(nameof(metadataItemListBoxMetadata));
        if (streamReader == null) throw new ArgumentNullException(nameof(streamReader));

        var values = new Dictionary<uint, string>();
        foreach (var itemBoxMetadata in metadataItemListBoxMetadata.Children ?? (IReadOnlyList<BoxMetadata>)Array.Empty<BoxMetadata>())
        {
            streamReader.Seek((long)itemBoxMetadata.ContentOffset, SeekOrigin.Begin);
            var valueBoxMetadata = new BoxMetadata(itemBoxMetadata.ContentOffset, m_boxHeaderReader.Read(streamReader));

            // Values that are not UTF-8 strings read as null and are left out.
            if (valueBoxMetadata.FourCC == FourCCs.MetadataItemValue && valueBoxMetadata.End <= itemBoxMetadata.End &&
                m_stringValueBoxReader.Read(valueBoxMetadata, streamReader) is { } value)
            {
                values[itemBoxMetadata.Header.RawFourCC] = value;
            }
        }

        return values;
    }
}
