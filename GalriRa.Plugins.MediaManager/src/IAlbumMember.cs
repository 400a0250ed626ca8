/*
 * A single media item: its name, last change time, whether it exists now, its location and a way
 * to read it.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace GalriRa.Plugins.MediaManager
{
    public interface IAlbumMember
    {
        string Name { get; }
        DateTime ModificationDate { get; }
        bool Exists { get; }
        Uri Uri { get; }

        Task<Stream> GetStreamAsync();
    }
}
