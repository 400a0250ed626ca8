/*
 * Cache of album members grouped under identifier strings. It is refreshed asynchronously and
 * raises Refreshed when a refresh happens.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.Plugins.MediaManager
{
    public interface IAlbumMemberCache
    {
        bool TryGetMembers(string identifier, out IReadOnlyList<IAlbumMember> member);
        Task<bool> RefreshAsync(CancellationToken cancellationToken = default);
        IReadOnlyCollection<string> Keys { get; }
        event System.EventHandler Refreshed;
    }
}
