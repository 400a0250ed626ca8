using System;
using GalriRa.DataAccess.Mp4.Boxes.Metadata;
using Qualefen;
using Qualefen.Attributes;
using Qualefen.IO;


namespace GalriRa.DataAccess.Mp4.Boxes.Readers;

/// <summary>
/// Base for sample entry readers: skips 6 reserved bytes and reads data_reference_index, so
/// subclasses start 8 bytes past ContentOffset.
/// </summary>
public abstract class SampleEntryBoxReader<T> : ISampleEntryBoxReader<T> where T : SampleEntryBox
{
    /// <summary>
    ///     Reads the entire instance of the class
    /// </summary>
    protected abstract T Read([ValidatedNotNull] IStreamReader streamReader, ushort dataReferenceIndex, IReadOnlyBoxMetadataCollection children);

    public T Read(BoxMetadata boxMetadata, IStreamReader streamReader)
    {
        if (boxMetadata == null)
        {
            throw new ArgumentNullException(nameof(boxMetadata));
        }

        if (streamReader == null)
        {
            throw new ArgumentNullException(nameof(streamReader));
        }

        //              skipping the header of the box
        streamReader.Position = (long) boxMetadata.ContentOffset;

        //              skips the SampleEntry
        /*              const unsigned int(8)[6] reserved = 0;      */
        streamReader.Position += 6;

        /*              unsigned int(16)    data_reference_index;   */
        var dataReferenceIndex = streamReader.ReadUnsignedShort();

        // The null-forgiving operator only silences the compiler; a box without children reaches
        // the subclass as null.
        return Read(streamReader, dataReferenceIndex, boxMetadata.Children!);
    }
}
