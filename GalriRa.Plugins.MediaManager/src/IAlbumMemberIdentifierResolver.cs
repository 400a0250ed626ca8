/*
 * Maps a member to an identifier string; the result says whether one was produced.
 */
namespace GalriRa.Plugins.MediaManager
{
    public interface IAlbumMemberIdentifierResolver
    {
        bool Resolve(IAlbumMember member, out string identifier);
    }
}
