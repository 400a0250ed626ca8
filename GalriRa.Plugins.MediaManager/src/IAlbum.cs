/*
 * Album contract: an enumerable set of members with an internal Name and a display Title. It
 * supports importing content, getting a writer for a new member by name, and reporting existing
 * members as added.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.Plugins.MediaManager.Interfaces;

namespace GalriRa.Plugins.MediaManager
{
    public interface IAlbum : IEnumerable<IAlbumMember>
    {
        string Name { get; }
        string Title { get; }

        Task<string> ImportAsync(IImportable importee, CancellationToken cancellationToken = default);
        Task<IWriteable> GetWriteableMediaAsync(string albumMemberName);
        void AddToGallery(IEnumerable<IAlbumMember> albums);
    }
}
