using System;
using System.Collections.Generic;
using GalriRa.DataAccess.Mp4.Boxes.Readers;
using Qualefen.Extensions;
using Qualefen.IO;

namespace GalriRa.DataAccess.Mp4.Readers;

/// <summary>
/// Reads the QuickTime "mdta" metadata of the movie box (moov/meta with keys and ilst) as key and
/// value strings, the layout QuickTimeMetadataWriter writes.
/// </summary>
public class QuickTimeMetadataReader : IQuickTimeMetadataReader
{
    private readonly IQuickTimeMetadataItemKeysBoxReader m_keysBoxReader;
    private readonly IQuickTimeMetadataItemListBoxReader m_itemListBoxReader;

    public QuickTimeMetadataReader(IQuickTimeMetadataItemKeysBoxReader keysBoxReader, IQuickTimeMetadataItemListBoxReader itemListBoxReader)
    {
        m_keysBoxReader = keysBoxReader.ThrowIfNull(nameof(keysBoxReader));
        m_itemListBoxReader = itemListBoxReader.ThrowIfNull(nameof(itemListBoxReader));
    }

    public IReadOnlyDictionary<string, string> Read(IMp4File mp4File, IStreamReader streamReader)
    {
        mp4File.ThrowIfNull(nameof(mp4File));
        streamReader.ThrowIfNull(nameof(streamReader));

        var metadata = new Dictionary<string, string>();

        // A file without metadata gives an empty dictionary.
        var metadataBoxChildren = mp4File.RootBoxes.GetFirstOrDefault(FourCCs.Movie)?.Children?.GetFirstOrDefault(FourCCs.Metadata)?.Children;
        var keysBoxMetadata = metadataBoxChildren?.GetFirstOrDefault(FourCCs.MetadataItemKeys);
        var itemListBoxMetadata = metadataBoxChildren?.GetFirstOrDefault(FourCCs.MetadataItemList);
        if (keysBoxMetadata is null || itemListBoxMetadata is null)
        {
            return metadata;
        }

        var keys = m_keysBoxReader.Read(keysBoxMetadata, streamReader).Keys;
        foreach (var (index, value) in m_itemListBoxReader.ReadStringValues(itemListBoxMetadata, streamReader))
        {
            // Item indexes are 1-based; an index with no key is skipped.
            if (index >= 1 && index <= keys.Count)
            {
                metadata[keys[(int)(index - 1)].Value] = value;
            }
        }

        return metadata;
    }
}
