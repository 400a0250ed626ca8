/*
 * Content that can be imported into an album. It has a name, a source location and a readable
 * stream. A file variant adds a size, and a stream variant adds nothing; the file-system album
 * uses this split to route imports.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.Plugins.MediaManager
{
    public interface IImportable : IEquatable<IImportable>
    {
        /// <summary>
        /// The file importer copies the source when this is true and moves it when false.
        /// </summary>
        bool KeepOriginal { get; }
        Task<Stream> OpenReadAsync(CancellationToken cancellationToken);
        string Location { get; }
        string FileName { get; }
    }

    public interface IImportableFile : IImportable, IEquatable<IImportable>
    {
        long FileSize { get; }
    }

    public interface IImportableStream : IImportable, IEquatable<IImportable>
    {
    }
}
