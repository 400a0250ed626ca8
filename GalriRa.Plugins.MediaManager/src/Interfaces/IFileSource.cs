/*
 * A file that can be checked for existence and opened as a stream.
 */
using System.IO;

namespace GalriRa.Plugins.MediaManager.Interfaces
{
    public interface IFileSource
    {
        bool Exists();
        Stream GetStream(FileMode mode, FileAccess access);
    }
}
