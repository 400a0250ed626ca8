using System;
using Autofac.Features.OwnedInstances;

namespace Qualefen.IO {
    /// <summary>
    /// Provides a writer of primitive values onto a stream of bytes in a chosen byte order.
    /// </summary>
    [CLSCompliant(false)]
    public interface IStreamWriter : IEndiannessProvider, IByteWriter, IStreamManipulator, IDisposable, ILengthProvider, IPositionProvider {
    }

    /// <summary>
    /// Disposing the Owned wrapper releases the writer.
    /// </summary>
    public delegate Owned<IStreamWriter> StreamWriterFactory(global::System.IO.Stream stream, bool isLittleEndian);
}
