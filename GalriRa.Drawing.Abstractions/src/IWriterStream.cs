namespace GalriRa.Drawing
{
    /// <summary>
    /// Output stream that an <see cref="ISvgCanvas"/> writes to.
    /// </summary>
    public interface IWriterStream
    {
    }

    /// <summary>
    /// Writer stream that writes to a file, made by a <see cref="FileWriterStreamFactory"/>.
    /// </summary>
    public interface IFileWriterStream : IWriterStream
    {
    }
}
