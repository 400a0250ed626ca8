/*
 * Base for full box readers: the public Read seeks to the box content, consumes version and flags,
 * then calls the subclass overload, which parses the remaining fields from the stream's current
 * position. Subclasses never receive the metadata, so that position is their only context.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GalriRa.DataAccess.Extensions;
using GalriRa.DataAccess.Mp4.Boxes.Metadata;
using Qualefen;
using Qualefen.Attributes;
using Qualefen.IO;


namespace GalriRa.DataAccess.Mp4.Boxes.Readers;

public abstract class FullBoxReader<TFullBox> : IFullBoxReader<TFullBox> where TFullBox : FullBox
{
    /// <summary>
    /// Called with the stream just past the flags, and with a reader and flags the public Read has
    /// already checked for null.
    /// </summary>
    protected abstract TFullBox Read([ValidatedNotNull] IStreamReader streamReader, byte version, [ValidatedNotNull] IReadOnlyList<byte> flags);

    public TFullBox Read(BoxMetadata boxMetadata, IStreamReader streamReader)
    {
        if (boxMetadata == null)
        {
            throw new ArgumentNullException(nameof(boxMetadata));
        }

        if (streamReader == null)
        {
            throw new ArgumentNullException(nameof(streamReader));
        }

        streamReader.Seek(boxMetadata.ContentOffset, SeekOrigin.Begin);

        var (version, flags) = m_fullBoxComponentsReader.Read(streamReader);

        return Read(streamReader, version, flags);
    }

    protected FullBoxReader(IFullBoxComponentsReader fullBoxComponentsReader)
    {
        m_fullBoxComponentsReader = fullBoxComponentsReader ?? throw new ArgumentNullException(nameof(fullBoxComponentsReader));
    }

    private readonly IFullBoxComponentsReader m_fullBoxComponentsReader;
}
