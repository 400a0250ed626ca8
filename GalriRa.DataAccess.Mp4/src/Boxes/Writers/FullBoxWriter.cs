/*
 * Base class for writers of full boxes. The standard header writer is handed to the BoxWriter
 * base. The WriteBox override writes the version and flags through the components writer, then
 * calls the subclass's WriteFullBox for the box-specific fields.
 */
using System;
using GalriRa.DataAccess.Mp4.Headers;
using Qualefen.Attributes;
using Qualefen.IO;

namespace GalriRa.DataAccess.Mp4.Boxes.Writers;

public abstract class FullBoxWriter<TFullBox>
    : BoxWriter<TFullBox>, IFullBoxWriter<TFullBox>
    where TFullBox : FullBox
{
    private readonly IFullBoxComponentsWriter m_fullBoxComponentsWriter;

    protected abstract void WriteFullBox(
        [ValidatedNotNull]IStreamWriter streamWriter, 
        [ValidatedNotNull]TFullBox box);

    protected FullBoxWriter(
        IStandardHeaderWriter standardHeaderWriter,
        IFullBoxComponentsWriter fullBoxComponentsWriter)
        : base(standardHeaderWriter)
    {
        m_fullBoxComponentsWriter = fullBoxComponentsWriter ?? throw new ArgumentNullException(nameof(fullBoxComponentsWriter));
    }

    /// <summary>
    /// Forwards to the base Write, so the IFullBoxWriter interface is served by the BoxWriter logic
    /// for TFullBox.
    /// </summary>
    public void Write(IStreamWriter streamWriter, TFullBox box)
    {
        base.Write(streamWriter, box);
    }

    protected override void WriteBox(
        [ValidatedNotNull]IStreamWriter streamWriter, 
        [ValidatedNotNull]TFullBox box)
    {
        // Version and flags must be written before the body. Swapping these two calls would put
        // them after the box-specific fields in the output.
        m_fullBoxComponentsWriter.Write(
            streamWriter,
            box.Version,
            box.Flags);
        WriteFullBox(streamWriter, box); 
    }
}
