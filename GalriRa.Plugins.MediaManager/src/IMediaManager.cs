/*
 * Entry point for albums: create, look up by name or title, build member caches and delete
 * members.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GalriRa.Plugins.MediaManager
{
    public interface IMediaManager
    {
        Task<IAlbum> CreateAlbumAsync(string albumTitle);
        IAlbum GetAlbum(string albumName);
        IReadOnlyCollection<IAlbum> GetAlbumsByTitle(string albumTitle);
        IAlbumMemberCache CreateAlbumMemberCache(IAlbum album, IAlbumMemberIdentifierResolver resolver, string filename);
        Task DeleteAlbumMemberAsync(IAlbumMember member);
    }
}
