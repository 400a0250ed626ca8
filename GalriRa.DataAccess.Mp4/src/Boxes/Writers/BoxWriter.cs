/*
 * Base class for plain box writers that write the body first and the header afterwards, because
 * the header's size field is only known once the body is written. Each subclass supplies only
 * WriteBox; Write reserves header space, measures what the subclass wrote, then fills in the
 * header. The stream writer must support seeking.
 */
using System;
using System.IO;
using GalriRa.DataAccess.Mp4.Headers;
using Qualefen.Attributes;
using Qualefen.IO;

namespace GalriRa.DataAccess.Mp4.Boxes.Writers;

public abstract class BoxWriter<TBox> : IBoxWriter<TBox>  where TBox : Box
{
    /// <summary>
    /// Bytes reserved for the standard header before the body starts.
    /// </summary>
    private const uint s_headerSize = 8;

    private readonly IStandardHeaderWriter m_standardHeaderWriter;

    protected BoxWriter(IStandardHeaderWriter standardHeaderWriter) =>
        m_standardHeaderWriter = standardHeaderWriter ?? throw new ArgumentNullException(nameof(standardHeaderWriter));

    public void Write(IStreamWriter streamWriter, TBox box)
    {
        if (box is null)
        {
            throw new ArgumentNullException(nameof(box));
        }

        if (streamWriter is null)
        {
            throw new ArgumentNullException(nameof(streamWriter));
        }

        var startPosition = streamWriter.Position;

        // Skips the header slot instead of writing it, so WriteBox starts at the body offset.
        streamWriter.Seek(s_headerSize, SeekOrigin.Current);

        WriteBox(streamWriter, box);

        var endPosition = streamWriter.Position;
        // Size includes the reserved header. Example: start 100 and a 12-byte body end at 120,
        // giving 20.
        var size = endPosition - startPosition;

        streamWriter.Seek(startPosition, SeekOrigin.Begin);
        m_standardHeaderWriter.Write(fourCC: box.FourCC, boxSize: (uint)size, streamWriter);

        // Returns to the box's end so the next write follows this box rather than overwriting its
        // body.
        streamWriter.Seek(endPosition, SeekOrigin.Begin);
    }

    protected abstract void WriteBox(
        [ValidatedNotNull] IStreamWriter streamWriter,
        [ValidatedNotNull] TBox box);
}
