using Autofac.Features.OwnedInstances;

namespace Qualefen.IO {
    /// <summary>
    /// Disposing the Owned wrapper releases the writer.
    /// </summary>
    public delegate Owned<IStreamWriter> StreamWriterFactory(global::System.IO.Stream stream, bool isLittleEndian);
}
