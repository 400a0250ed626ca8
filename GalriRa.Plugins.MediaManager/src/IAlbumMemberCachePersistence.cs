/*
 * Saves and reloads the identifier-to-members map that backs a member cache.
 */
using System.Collections.Generic;

namespace GalriRa.Plugins.MediaManager
{
    public interface IAlbumMemberCachePersistence
    {
        void Persist(IReadOnlyDictionary<string, List<IAlbumMember>> memberCache);
        IReadOnlyDictionary<string, List<IAlbumMember>> Load();
    }
}
