/*
 * Disposable handle to one export target, with a name, that writes an input stream to that target
 * asynchronously and can be cancelled.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.UI.FileSharing
{
    public interface IFileExportSession
        : IDisposable
    {
        string Name { get; }

        Task WriteAsync(
            Stream inputStream, CancellationToken cancellationToken = default);
    }
}
